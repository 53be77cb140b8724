// Stand-in for the namespace Entum: src/NormalProduct.cs and src/NormalShopUI.cs write `using Entum;` but use
// nothing from it. A `using` of a namespace needs the namespace to exist, so this empty type declares it.
namespace Entum
{
    internal static class NamespacePlaceholder { }
}
