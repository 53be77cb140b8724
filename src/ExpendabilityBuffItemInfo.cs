/*
 * Consumable that, when used, plays its first sound if present, stamps a buff expiry, registers
 * the buff with the player and saves the expiry.
 */
using UnityEngine;
using CodeStage;

public class ExpendabilityBuffItemInfo : BaseItem
{
    public ExpendabilityBuff buff;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void ObtainInit(int dan = 0)
    {
        ObtainGUID = System.Guid.NewGuid().ToString();
    }

    public override bool Use()
    {
        SoundClipBehaviour soundclip = this.GetComponent<SoundClipBehaviour>();
        if (soundclip != null)
        {
            soundclip.PlaySFX(0);
        }
        Debug.Log("Item Use");
        // Expiry is the current managed time plus time in seconds, so 90 means 90 seconds from
        // now.
        buff.ExpiredTime = TorusTimeManager.instance.mCurrentTime.AddSeconds(buff.time);
        // The icon appears only when the player manager accepts the buff; the save runs either
        // way.
        if (PlayerManager.getInstance().AddExpendabilityBuff(ItemGUID, buff) == true)
        {
            MainSystem.instance.AddActPassiveIcon_ExpendabilityBuff(this); //소모 버프 아이콘 추가
        }

        SaveDataManager.instance.SetExpendabilityBuffItem(ItemGUID, buff.ExpiredTime);

        return true;
    }
}
