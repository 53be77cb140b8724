/*
 * Casts a bow skill. The player shows a draw animation (OverrideAnim), and once its frame index
 * passes 9 the skill fires one arrow, or three arrows with the "#환영의반지" legend option. Init sets
 * speed and damage from total MP and two skill levels. isMPAvailable checks the cost. Start pays
 * the cost and passes speed and damage to the arrow. FixedUpdate runs a small State machine that
 * releases the arrows and then calls SkillDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Visionbow : SkillBase {

    [SerializeField] private Visionbow_overrideanim OverrideAnim;
    [SerializeField] private Visionbow_arrow ArrowObject;
    private SoundClipBehaviour mSoundClipBehaviour;

    private float Speed;
    /// <summary>
    /// 0 waits for the draw animation, 3 waits for the MultiArrow coroutine, 1 calls SkillDestroy,
    /// and 2 does nothing afterwards.
    /// </summary>
    private int State;

    private double damage;
    private double stumble;

    public override PLAYERSTATE SetStartAnimation(MoveColliderChecker player)
    {
        player.mAnimation.SetState(PLAYERSTATE.STATE_IDLE, false, false, 0, 0);
        player.mAnimation.SetState(PLAYERSTATE.STATE_VISIONBOW, false, false, 0, 0);

        return PLAYERSTATE.STATE_VISIONBOW;
    }

    public override void Init()
    {
        // Skill levels are 1-based, so level 1 gives Level 0 and no bonus.
        int Level = PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1;

        int exLV = 0;
        // The ContainsKey guard leaves exLV at 0 when Explosivevisionmissile is not in the slot
        // table.
        if (PlayerManager.getInstance().mSkillManager.SkillSlots.ContainsKey("Explosivevisionmissile"))
            exLV = PlayerManager.getInstance().mSkillManager.GetSkillLevel("Explosivevisionmissile") - 1;

        Speed = 14f;
        // Example: TotalMP 1000, skill level 6 (Level 5) and Explosivevisionmissile level 3 (exLV
        // 2) give 1000 × 1.2 × 3.12 = 3744, or about 4867 with "#핏빛 욕망".
        damage = PlayerManager.getInstance().TotalMP * (1d + 0.04 * Level) * (3d + exLV * 0.06);
        if (LegendOptionManager.instance.isLegendOption("#핏빛 욕망"))
            damage *= 1.3;
        stumble = 0f;
    }
    public override bool isMPAvailable()
    {
        // The cost scales with the Explosivevisionmissile level, not with this skill's level.
        // Example: UseMP 50, that level 3 and MpPerLevel 5 give 60 before AdditionalUseMPCheck. If
        // that leaves it at 60, a 10 percent SkillBuffReduceUseMP_Rate makes it 54.
        double needMP = mSkillInfo.UseMP + (PlayerManager.getInstance().mSkillManager.GetSkillLevel("Explosivevisionmissile") - 1) * mSkillInfo.MpPerLevel;
        needMP = AdditionalUseMPCheck(needMP);
        needMP -= needMP * (PlayerManager.getInstance().mSkillManager.SkillBuffReduceUseMP_Rate * 0.01);
        // With "#핏빛 욕망" the cast also needs 30 HP, the same 30 HP that Start takes.
        if (LegendOptionManager.instance.isLegendOption("#핏빛 욕망"))
        {
            double needHP = 30;
            if (PlayerManager.getInstance().CurrentHP >= needHP && PlayerManager.getInstance().CurrentMP >= needMP)
                return true;
            else
                PotionUIBehaviour.instance.UseMPPotion();
        }
        else
        {
            if (PlayerManager.getInstance().CurrentMP >= needMP)
                return true;
            else
                PotionUIBehaviour.instance.UseMPPotion();
        }
        // Reached only when the cost is not met, so the potion used above does not make this call
        // succeed.
        return false;
    }
    /// <summary>
    /// Must stay in step with the cost formula in isMPAvailable, since Start deducts this value;
    /// AddMP takes the buff reduction off as it spends it.
    /// </summary>
    public override double NeedMp()
    {
        double needMP = mSkillInfo.UseMP + (PlayerManager.getInstance().mSkillManager.GetSkillLevel("Explosivevisionmissile") - 1) * mSkillInfo.MpPerLevel;
        needMP = AdditionalUseMPCheck(needMP);
        return needMP;
    }
    void Awake()
    {
        State = 0;

        // The draw animation starts at the player's position, and both it and the arrow are handed
        // to ObjectManager before Start runs.
        OverrideAnim.transform.position = PlayerManager.getInstance().transform.position;

        ObjectManager.instance.AddOtherObjects(OverrideAnim.transform);
        ObjectManager.instance.AddOtherObjects(ArrowObject.transform);
    }

	// Use this for initialization
	void Start () {

        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();

        PlayerManager.getInstance().AddMP(-NeedMp());

        if (LegendOptionManager.instance.isLegendOption("#핏빛 욕망"))
        {
            float HP = 30f;
            PlayerManager.getInstance().AddHP(-HP);
        }

        // The animation copies the player's facing from the sign of its x scale. A zero scale
        // leaves the prefab's own scale unchanged.
        if (PlayerManager.getInstance().transform.localScale.x < 0.0f)
            OverrideAnim.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
        else if (PlayerManager.getInstance().transform.localScale.x > 0.0f)
            OverrideAnim.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        OverrideAnim.gameObject.SetActive(true);
        // The arrow gets speed, damage and stumble here, but FixedUpdate is what activates it.
        ArrowObject.Speed = Speed;
        ArrowObject.damage = damage;
        ArrowObject.stumble = stumble;

        mSoundClipBehaviour.PlaySFX(0);
    }
	
	// Update is called once per frame
	void FixedUpdate () {

        if (MainSystem.instance.GamePaused)
            return;

		if(State == 0)
        {
            // index is the draw animation's current frame, so the arrow leaves once that animation
            // moves past frame 9.
            if(OverrideAnim.index > 9)
            {
                if (LegendOptionManager.instance.isLegendOption("#환영의반지"))
                {
                    // Both clones are made from ArrowObject before its damage is cut, so they
                    // start with full damage, which MultiArrow then scales. Example: 3000 damage
                    // gives the main arrow 2400 and the clones 1800 and 1200.
                    Visionbow_arrow[] arrow = new Visionbow_arrow[2]; // 추가 화살 생성
                    for (int i = 0; i < arrow.Length; i++)
                    {
                        arrow[i] = GameObject.Instantiate(ArrowObject);
                        // SetTransforms takes each clone's start point and facing from the
                        // player's position now, not from when MultiArrow later shows it.
                        arrow[i].SetTransforms();
                        ObjectManager.instance.AddOtherObjects(arrow[i].transform);
                    }
                    ArrowObject.damage *= 0.8;
                    ArrowObject.SetTransforms();
                    ArrowObject.gameObject.SetActive(true);
                    StartCoroutine(MultiArrow(arrow));
                    // FixedUpdate has no branch for State 3, so nothing more happens there until
                    // MultiArrow sets State to 1.
                    State = 3;
                }
                else
                {
                    ArrowObject.SetTransforms();
                    ArrowObject.gameObject.SetActive(true);
                    State = 1;
                }
            }
        }
        else if(State == 1)
        {
            // Moving to State 2 stops SkillDestroy from being called again on later steps.
            SkillDestroy();
            State = 2;
        }

	}

    /// <summary>
    /// Scales the clones' damage, then shows them 0.08 s apart, the first 0.08 s after the main
    /// arrow. It then hands control back to FixedUpdate through State 1.
    /// </summary>
    IEnumerator MultiArrow(Visionbow_arrow[] arrow)
    {
        arrow[0].damage *= 0.6; //화살 데미지 비율
        arrow[1].damage *= 0.4; //화살 데미지 비율

        for (int i = 0; i < arrow.Length; i++)
        {
            yield return new WaitForSeconds(0.08f);
            arrow[i].gameObject.SetActive(true);
        }
        State = 1;
    }
}
