/// <summary>
/// 드랍아이템 클래스
/// </summary>
[System.Serializable]
public class ExtraDropItem
{
    public BaseItem mItem;
    /// <summary>
    /// The units of mChance are set by the drop code, not here.
    /// </summary>
    public float mChance;
    public EQUIPITEMTYPE mType;
}
