/// <summary>
/// Indices into a town shop's SoundClipBehaviour.SFX_List; the purchase sound is the first clip,
/// as in the other shops (PlaySFX(0) after a purchase).
/// </summary>
public static class TownAudioClipDefine
{
    public const int PurchaseSFX = 0;
}
