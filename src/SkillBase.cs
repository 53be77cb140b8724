using UnityEngine;


/// <summary>
/// Shared skill base class. It keeps the skill flagged as in use every frame until SkillDestroy
/// clears the flag.
/// </summary>
public class SkillBase : MonoBehaviour
{
    //확장 스킬 체크
    public bool isExtentionSkill;
    //기술을 구성하는 기초 개체
    public SkillInfo mSkillInfo;

    [SerializeField]
    string mVisualizeName;

    [HideInInspector]
    //기술이 지속되는 시간  (1초마다 감소)
    public float MaintainTime_Base;
    //기술이 지속된 시간 (정수로 반환되는 시간부분은 자동 올림 처리된다. 즉 버프 효과는 8.0XX초까지 유지된다는 의미.)
    [HideInInspector]
    public float MaintainCurrentTime_Base;
    
    //스킬이 중첩되어 있는지
    [HideInInspector]
    public int Reiteration;
    //스킬 효과를 띄우는 개체
    [HideInInspector]
    public SkillBuffIconBehavior mBuffIcon;
    public virtual void Init()
    {

    }

    public virtual bool ReiterationSkill()
    {
        
        return true;
    }
    private void Update()
    {
        // This indexer write adds the key if it is missing. That doesn't hold for reads, so
        // SkillCancelCheck reading a skill name that was never written would throw.
        PlayerManager.getInstance().mSkillManager.isSkillUsing[mSkillInfo.SkillName] = true;
        if (mBuffIcon != null)
        {
            mBuffIcon.SetTime(MaintainCurrentTime_Base, MaintainTime_Base);
        }
    }

    //기술 시작과 동시에 플레이어가 취할 행동을 설정한다.
    public virtual PLAYERSTATE SetStartAnimation(MoveColliderChecker player)
    {
        return PLAYERSTATE.STATE_IDLE;
    }

    public bool SkillCancelCheck()
    {
        // A second copy of a skill that doesn't allow repeats destroys itself here, while its
        // earlier copy still holds the in-use flag.
        if (mSkillInfo.isAllowRepeat == false && PlayerManager.getInstance().mSkillManager.isSkillUsing[mSkillInfo.SkillName] == true)
        {
            MonoBehaviour.DestroyObject(this.gameObject);
            return false;
        }
        return true;
    }

    public virtual void SkillDestroy()
    {
        PlayerManager.getInstance().mSkillManager.RemoveActPassiveList(this);
        PlayerManager.getInstance().mSkillManager.isSkillUsing[mSkillInfo.SkillName] = false;
        MonoBehaviour.DestroyObject(this.gameObject);
    }

    public void RemoveBuffIcon()
    {
        if (mBuffIcon != null)
        {
            MonoBehaviour.DestroyObject(mBuffIcon.gameObject);
            mBuffIcon = null;
        }
    }

    public virtual bool isMPAvailable()
    {
        // The check takes off the buff reduction that AddMP applies when Start spends NeedMp().
        double needmp = NeedMp();
        needmp -=  needmp * ((double)PlayerManager.getInstance().mSkillManager.SkillBuffReduceUseMP_Rate * .01);

        //MP 조건 확인
        if (PlayerManager.getInstance().CurrentMP >= needmp)
        {
            return true;
        }
        //물약 소모 시도
        PotionUIBehaviour.instance.UseMPPotion();
        //물약 소모 후 다시 체크
        if (PlayerManager.getInstance().CurrentMP >= needmp)
        {
            return true;
        }
        //실패.
        return false;
       
    }

    public virtual double NeedMp()
    {
        // The cost grows linearly with level: UseMP plus MpPerLevel for each level above 1. Item
        // modifiers apply next. The buff reduction (a percentage) is taken off by AddMP when a skill
        // spends this; taking it off here too charged it twice.
        double needmp = mSkillInfo.UseMP + (PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1) * mSkillInfo.MpPerLevel;

        needmp = AdditionalUseMPCheck(needmp);

        return needmp;
    }

    public void AddActPassiveIcon()
    {
    }
    protected double AdditionalUseMPCheck(double needmp)
    {
        // The item options are checked as an else-if chain, so only the first one equipped is
        // looked at. A later matching item is ignored even when the first doesn't apply to this
        // skill.
        if (LegendOptionManager.instance.isLegendOption("#불안정 마석의 반지"))
        {
            if(mSkillInfo.SkillName.CompareTo("Extinctionexplosion") == 0)
            {
                needmp -= needmp * 0.5;
            }
        }
        else if (LegendOptionManager.instance.isLegendOption("#멸망의 비"))
        {
            if (mSkillInfo.SkillName.CompareTo("Visionheavyrain") == 0)
            {
                needmp -= needmp * 0.5;
            }
        }
        else if (LegendOptionManager.instance.isLegendOption("#붉은 희생의 돌"))
        {
            if (mSkillInfo.SkillName.CompareTo("Greatsacrifice") == 0)
            {
                needmp = 0;
            }
        }
        else if (LegendOptionManager.instance.isLegendOption("#복수의 반지"))
        {
            if (mSkillInfo.SkillName.CompareTo("Chainofjustice") == 0)
            {
                // This replaces the cost outright instead of reducing it, but the buff percentage
                // is still taken off afterwards.
                needmp = 15;
            }
        }
        return needmp;
    }

    public double GetCoolTime()
    {
        double CoolTime = mSkillInfo.CoolTime;

        CoolTime = AdditionalCooltimeCheck(CoolTime);

        return CoolTime;
    }
    double AdditionalCooltimeCheck(double CoolTime)
    {

        // Same first-match order as the MP check. These results replace the base cooldown or
        // reduce it, and the reduced value never drops below 0.
        if (LegendOptionManager.instance.isLegendOption("#불안정 마석의 반지"))
        {
            if (mSkillInfo.SkillName.CompareTo("Extinctionexplosion") == 0)
            {
                CoolTime = System.Math.Max(0, CoolTime - 5);
            }
        }
        else if (LegendOptionManager.instance.isLegendOption("#붉은 희생의 돌"))
        {
            if (mSkillInfo.SkillName.CompareTo("Greatsacrifice") == 0)
            {
                CoolTime = System.Math.Max(0, 15);
            }
        }
        else if (LegendOptionManager.instance.isLegendOption("#복수의 반지"))
        {
            if (mSkillInfo.SkillName.CompareTo("Chainofjustice") == 0)
            {
                CoolTime = 0.3f;
            }
        }

        return CoolTime;
    }
}
