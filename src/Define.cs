/// <summary>
/// Shared constants. Layer numbers match the scenes: 8 player, 9 wall, 10 monster (the literal the
/// other hit checks compare gameObject.layer with).
/// </summary>
public static class Define
{
    public static class Layer
    {
        public const int MONSTER = 10;
    }
}
