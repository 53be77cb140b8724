// Stand-in for the namespace AssetBundles.Scripts: five skill files (src/Danceofdeath.cs, Extinctionexplosion.cs,
// Greatsacrifice.cs, Guardian.cs, Roarofberserker.cs) write `using AssetBundles.Scripts;` but use nothing from it.
// A `using` of a namespace needs the namespace to exist, so this empty type declares it.
namespace AssetBundles.Scripts
{
    internal static class NamespacePlaceholder { }
}
