/*
 * Consumable potion whose Use plays its first sound if present and restores HP and MP by flat
 * amounts and by percentages of the player's totals, each applied only when positive.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ExpendabilityItemInfo : BaseItem
{
    public ExpendabilityType type;
    public ObscuredDouble AddHP;
    public ObscuredDouble AddMP;
    public ObscuredDouble AddHPPer;
    public ObscuredDouble AddMPPer;
    //아이템마다 다른 필요한 스탯을 넣어준다
    //지속시간,회복량 등등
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
        Debug.Log("Item Use");
        SoundClipBehaviour soundclip = this.GetComponent<SoundClipBehaviour>();
        if (soundclip != null)
        {
            soundclip.PlaySFX(0);
        }
        if ((double)AddHP > 0)
        {
            PlayerManager.getInstance().AddHP((double)AddHP);
            // The flat HP path also recomputes the HP rate and shows the amount as a green number;
            // the percentage paths below do neither.
            PlayerManager.getInstance().CurrentHPRate = PlayerManager.getInstance().CurrentHP / PlayerManager.getInstance().TotalHP;
            MainCameraManager.instance.AddDamageNumberText(PlayerManager.getInstance().transform, (int)AddHP, new Color(0.392f, 0.862f, 0.117f));
        }

        if ((double)AddMP > 0)
        {
            PlayerManager.getInstance().AddMP((double)AddMP);
            PlayerManager.getInstance().CurrentMPRate = PlayerManager.getInstance().CurrentMP / PlayerManager.getInstance().TotalMP;
        }

        // Percent fields are whole percentages: AddHPPer 20 with TotalHP 500 adds 100 HP.
        if ((double)AddHPPer > 0)
        {
            PlayerManager.getInstance().AddHP(PlayerManager.getInstance().TotalHP * ((double)AddHPPer * 0.01));
        }

        if ((double)AddMPPer > 0)
        {
            PlayerManager.getInstance().AddMP(PlayerManager.getInstance().TotalMP * ((double)AddMPPer * 0.01));
        }

        // Use reports success whatever was restored, even when every field is zero.
        return true;
    }
}
