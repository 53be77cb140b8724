// MainSystem: the HUD canvas tagged "MainUICanvas" — the touch buttons JoyStickManager finds by name
// (Btn_Jump/real, Btn_Left/real, Btn_Right/real, Btn_Attack, Btn_Skill_0..4), the gauges, gold, the
// pause button, the potion buttons and the buff icon row. What reads the player starts inactive.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    /// <summary>
    /// BuildMenus hands this array to SkillUIManager.MainUISkillBtn, so BuildHud has to run before
    /// BuildMenus or the skill UI gets null.
    /// </summary>
    static UI_SkillBtnAnim[] s_SkillButtons;
    /// <summary>
    /// BuildInventoryUI passes this to InventoryUIManager.PotionUI, which needs the same order: HUD
    /// first.
    /// </summary>
    static PotionUIBehaviour s_PotionUI;

    static void BuildHud(MainSystem main)
    {
        var hud = Cnv("MainUICanvas");
        hud.tag = "MainUICanvas";
        main.MainUI = hud;
        var t = hud.transform;
        Obj("JoyStickManager").AddComponent<JoyStickManager>();
        // Each of these three is a plain holder whose child button "real" takes the touch, unlike
        // Btn_Attack, which is a button itself.
        foreach (var name in new[] { "Btn_Jump", "Btn_Left", "Btn_Right" }) Btn("real", Obj(name, t).transform);
        Btn("Btn_Attack", t);
        s_SkillButtons = new UI_SkillBtnAnim[5];
        // Slot i is named Btn_Skill_i and stored at index i, so the names and array positions stay
        // in step for indices 0 to 4.
        for (int i = 0; i < 5; i++) s_SkillButtons[i] = SkillButton("Btn_Skill_" + i, t);
        main.ActPassiveIcons = Obj("ActPassiveIcons", t).transform;

        // Everything under PlayerStatus (the four bars, gold and the pause button) is added to
        // s_PlayerDependent as one object at the end.
        var status = Obj("PlayerStatus", t, false);
        Add<Image>("HPBar", status.transform).gameObject.AddComponent<UI_HPBehavior>();
        Add<Image>("MPBar", status.transform).gameObject.AddComponent<UI_MPBehavior>();
        Add<Image>("SPBar", status.transform).gameObject.AddComponent<UI_SPBehavior>();
        Add<Image>("EXPBar", status.transform).gameObject.AddComponent<UI_ExpBehavior>();
        var gold = Obj("Gold", status.transform).AddComponent<GoldBaseDisplayUI>();
        gold.mGoldText = Txt("GoldText", gold.transform);
        Btn("Btn_Pause", status.transform).gameObject.AddComponent<BtnPause>();
        s_PlayerDependent.Add(status);

        var potions = Obj("PotionUI", t, false);
        // The same component is kept in s_PotionUI for the inventory screen to share.
        var potion = s_PotionUI = potions.AddComponent<PotionUIBehaviour>();
        potion.HPPotionData = Potions("HP");
        potion.MPPotionData = Potions("MP");
        potion.HPPotionImage = ImgBtn("HPPotion", potions.transform);
        // Each potion button gets its own BlackMask and CoolText children, created hidden and
        // shown.
        potion.HPPotionImage_BlackMask = Add<Image>("BlackMask", potion.HPPotionImage.transform, false);
        potion.HPPotionImage_CoolText = Txt("CoolText", potion.HPPotionImage.transform);
        potion.MPPotionImage = ImgBtn("MPPotion", potions.transform);
        potion.MPPotionImage_BlackMask = Add<Image>("BlackMask", potion.MPPotionImage.transform, false);
        potion.MPPotionImage_CoolText = Txt("CoolText", potion.MPPotionImage.transform);
        s_PlayerDependent.Add(potions);
    }

    /// <summary>A skill slot button: "Cool" cover with its "Number", and the passive-skill glow.</summary>
    static UI_SkillBtnAnim SkillButton(string name, Transform parent)
    {
        var button = Btn(name, parent);
        var anim = button.gameObject.AddComponent<UI_SkillBtnAnim>();
        var cool = Add<Image>("Cool", button.transform);
        Txt("Number", cool.transform);
        // The glow cycles four "ui_skillpassive_" sprites and is created inactive.
        var glow = Add<Image>("PassiveEffect", button.transform, false).gameObject.AddComponent<SkillPassiveEffect>();
        glow.mSprites = Art("ui_skillpassive_", 4);
        glow.Delay = 0.1f;
        return anim;
    }
}
