/*
 * Keeps the player's running stats as a scene singleton. Awake loads gold, skills, stats and
 * equipment from SaveDataManager, then builds stats in two layers. CalcedPlayerBase folds level
 * stats, equipment results, legend options and passive skill levels into the Calced fields.
 * TotalStatUpdate adds skill and consumable buffs on top to produce the Total fields and clamps
 * current HP, MP and SP. FixedUpdate repeats the buff and total steps each physics step unless the
 * game is paused, while AddHP, AddMP, AddSP, AddExp and AddGold change the running values and push
 * them to SaveDataManager.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recent PlayerManager; getInstance returns it, so it is null until
	/// an Awake has run.
	/// </summary>
	private static PlayerManager instance;
	
	private SoundClipBehaviour mSoundclipBehaviour;

	/// <summary>
	/// Awake sets this to FORCESTOP; nothing in this class changes it afterwards.
	/// </summary>
	[HideInInspector]
	public PLAYERFORCEBEHAVIOR FORCESTATE;

	/// <summary>
	/// Base that TotalStatUpdate scales by the move-speed percent to get MoveSpeed.
	/// </summary>
	public ObscuredDouble BaseMoveSpeed = 5f;
	
	/// <summary>
	/// Overwritten from save data in Awake, so the initializer only holds until then; AddGold keeps
	/// it at zero or above.
	/// </summary>
	public ObscuredDouble Gold = 2100000;

	public ObscuredInt mTotalSlotCount;

	public SkillManager mSkillManager;

	/// <summary>
	/// Source of level, EXP and base stats; created in Awake and reset with Init before each
	/// recalculation.
	/// </summary>
	private PlayerStat mPlayerStat;

	public PlayerEquipments mPlayerEquipments;

	/// <summary>
	/// Active consumable buffs keyed by guid; ExpendabilityBuffUpdate sums them and drops the
	/// expired ones.
	/// </summary>
	public Dictionary<string, ExpendabilityBuff> mExpendabilityBuffDic;
	/// <summary>
	/// Buff icons keyed by the same guid as the buff dictionary; AddExpendabilityBuff refreshes the
	/// timer of an icon that already exists.
	/// </summary>
	public Dictionary<string, ItemBuffIconBehavior> mExpendabilityBuffIconDic;

	/// <summary>
	/// Running sum of all active consumable buffs, rebuilt from zero on every
	/// ExpendabilityBuffUpdate.
	/// </summary>
	private ExpendabilityBuffItemStat mExpendabilityItemBuff;

	/// <summary>
	/// The Calced fields are the base layer from level, equipment, legend options and passive
	/// skills, and only CalcedPlayerBase rebuilds them.
	/// </summary>
	public ObscuredDouble CalcedSTR;
	public ObscuredDouble CalcedVIT;
	public ObscuredDouble CalcedDEX;
	public ObscuredDouble CalcedHP;
	public ObscuredDouble CalcedMP;
	public ObscuredDouble CalcedSP;
	public ObscuredDouble CalcedEVA;
	public ObscuredDouble CalcedACC;
	public ObscuredDouble CalcedCriticalChance;
	public ObscuredDouble CalcedCriticalDamage;
	public ObscuredDouble CalcedRecoveryHP;
	public ObscuredDouble CalcedRecoveryMP;
	public ObscuredDouble CalcedRecoverySP;
	public ObscuredDouble CalcedMoveSpeedRate;
	public ObscuredDouble CalcedDEF;
	public ObscuredDouble CalcedMagicDEF;
	public ObscuredDouble CalcedATKSpeed;
	public ObscuredDouble CalcedATK;
	public ObscuredDouble CalcedStumblePower;
	public ObscuredDouble CalcedWeight;
	public ObscuredDouble CalcedReduceUseSP_Rate;
	public ObscuredDouble CalcedReduceDmg;
	public ObscuredDouble CalcedReduceMagicDmg;

	/// <summary>
	/// Current pools are clamped to their Total values by TotalStatUpdate and the Add methods;
	/// MoveSpeed is rewritten from BaseMoveSpeed on every TotalStatUpdate.
	/// </summary>
	public ObscuredDouble CurrentHP;
	public ObscuredDouble CurrentMP;
	public ObscuredDouble CurrentSP;
	public ObscuredDouble MoveSpeed;

	/// <summary>
	/// Fraction of TotalHP currently held. When TotalStatUpdate(true) changes the maximum, it
	/// rebuilds CurrentHP from this fraction, so a half-full bar stays half full.
	/// </summary>
	[HideInInspector]
	public ObscuredDouble CurrentHPRate;
	[HideInInspector]
	public ObscuredDouble CurrentMPRate;
	[HideInInspector]
	public ObscuredDouble CurrentSPRate;

	/// <summary>
	/// Lets SetFirstStat load the saved HP, MP and SP only once per instance.
	/// </summary>
	private bool isFirst;

	/// <summary>
	/// The Total fields are the final values, the Calced layer plus skill and consumable buffs,
	/// rewritten on every TotalStatUpdate.
	/// </summary>
	public ObscuredDouble TotalSTR;
	public ObscuredDouble TotalVIT;
	public ObscuredDouble TotalDEX;
	public ObscuredDouble TotalHP;
	public ObscuredDouble TotalMP;
	public ObscuredDouble TotalSP;
	public ObscuredDouble TotalEVA;
	public ObscuredDouble TotalACC;
	public ObscuredDouble TotalCriticalChance;
	public ObscuredDouble TotalCriticalDamage;
	public ObscuredDouble TotalRecoveryHP;
	public ObscuredDouble TotalRecoveryMP;
	public ObscuredDouble TotalRecoverySP;
	public ObscuredDouble TotalMoveSpeedRate;
	public ObscuredDouble TotalDEF;
	public ObscuredDouble TotalMagicDEF;
	public ObscuredDouble TotalATKSpeed;
	public ObscuredDouble TotalATK;
	public ObscuredDouble TotalStumblePower;
	public ObscuredDouble TotalWeight;
	public ObscuredDouble TotalReduceUseMP_Rate;
	public ObscuredDouble TotalReduceUseSP_Rate;
	public ObscuredDouble TotalReduceDmg;
	public ObscuredDouble TotalReduceMagicDmg;

	[HideInInspector]
	private List<string> tempExpendabilityBuffItemKeyList = new List<string>();

	/// <summary>
	/// Bit flags, so several conditions can be active at once.
	/// </summary>
	public PLAYERCONTIDION Condition;

	/// <summary>
	/// Remaining seconds per condition; SetCondition creates the dictionary on first use.
	/// </summary>
	private Dictionary<PLAYERCONTIDION, float> mConditionRetainTime;

	/// <summary>
	/// Set when HP reaches zero, after which AddHP ignores every change; this class never clears
	/// it.
	/// </summary>
	public bool isDead;

	private void Start()
	{
		// Fetched in Start, after Awake, and used for the death sound in AddHP.
		mSoundclipBehaviour = GetComponent<SoundClipBehaviour>();
	}

	/// <summary>
	/// Sets or replaces the flag's timer and ORs the flag into Condition, so a repeat call while
	/// active restarts the countdown. With the default time of 0, ConditionBehavior releases its
	/// condition on its first run.
	/// </summary>
	public void SetCondition(PLAYERCONTIDION condition, float time = 0f)
	{
		if (mConditionRetainTime == null)
		{
			mConditionRetainTime = new Dictionary<PLAYERCONTIDION, float>();
		}

		if (!mConditionRetainTime.ContainsKey(condition))
		{
			mConditionRetainTime.Add(condition, time);
		}
		else
		{
			mConditionRetainTime[condition] = time;
		}

		Condition |= condition;
	}

	/// <summary>
	/// Returns early when the flag is clear, which keeps the XOR below from switching it back on.
	/// It then drops the timer entry.
	/// </summary>
	public void ReleaseCondition(PLAYERCONTIDION condition)
	{
		if (!ConditionCheck(condition))
		{
			return;
		}

		mConditionRetainTime[condition] = 0f;

		if (mConditionRetainTime.ContainsKey(condition))
		{
			mConditionRetainTime.Remove(condition);
		}

		Condition ^= condition;
	}

	/// <summary>
	/// True when any bit of the mask is set, so a mask of several flags matches if any one of them
	/// is active.
	/// </summary>
	public bool ConditionCheck(PLAYERCONTIDION condition)
	{
		bool result = ((Condition & condition) != 0);

		return result;
	}

	private double ratetemp = 0;

	/// <summary>
	/// For the one timed condition handled here, halves MoveSpeed and TotalATKSpeed and counts the
	/// timer down by the frame time, releasing the condition once it reaches zero. TotalStatUpdate
	/// rewrites both values from their sources, so the halving lasts only until TotalStatUpdate
	/// next runs.
	/// </summary>
	public void ConditionBehavior()
	{
		if (!ConditionCheck(PLAYERCONTIDION.이동속도공격속도50퍼감소))
		{
			return;
		}

		MoveSpeed = MoveSpeed * 0.5;
		TotalATKSpeed = TotalATKSpeed * 0.5;

		mConditionRetainTime[PLAYERCONTIDION.이동속도공격속도50퍼감소] -= Time.deltaTime;

		if (mConditionRetainTime[PLAYERCONTIDION.이동속도공격속도50퍼감소] <= 0f)
		{
			ReleaseCondition(PLAYERCONTIDION.이동속도공격속도50퍼감소);
		}
	}

	/// <summary>
	/// Saves HP, MP and SP only when the app is going into pause, not when it resumes.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if (pause == false)
		{
			return;
		}

		SaveDataManager.instance.SetLastHPMPSP(true);
	}

	public void OnApplicationQuit()
	{
		SaveDataManager.instance.SetLastHPMPSP(true);
	}

	public static PlayerManager getInstance()
	{
		return instance;
	}

	/// <summary>
	/// Fraction of progress toward the next level; for example, EXP 30 of NextEXP 120 gives 0.25.
	/// </summary>
	public double GetExpRate()
	{
		return mPlayerStat.EXP / mPlayerStat.NextEXP;
	}

	/// <summary>
	/// Level is stored as a double and truncated here.
	/// </summary>
	public ObscuredInt GetLevel()
	{
		return (int)mPlayerStat.Level;
	}

	/// <summary>
	/// Saves the new level and rebuilds every stat from it through CalcedPlayerBase. Both story
	/// thresholds use &gt;=, so a jump from level 1 to 13 records both entries.
	/// </summary>
	public void SetLevel(int level)
	{
		mPlayerStat.Level = (double)level;
		SaveDataManager.instance.SetLevel();

		mPlayerStat.Init();
		mPlayerStat.CalcStatUpByLevelData();

		CalcedPlayerBase();

		if (mPlayerStat.Level >= 2)
		{
			SaveDataManager.instance.SetStoryBook("레벨 2 달성");
		}

		if (mPlayerStat.Level >= 12)
		{
			SaveDataManager.instance.SetStoryBook("레벨 12 달성");
		}
	}

	/// <summary>
	/// The multiplier starts at 1 and adds 0.5 for one legend option plus the consumable EXP
	/// percent. For example, 100 EXP with that option and a 20 percent buff adds 100 × 1.7 = 170.
	/// The method returns true when at least one level was gained.
	/// </summary>
	public bool AddExp(double exp)
	{
		bool result = false;

		double expRate = 1;

		if (LegendOptionManager.instance.isLegendOption("#수제자의 반지"))
		{
			expRate += 0.5;
		}

		expRate += mExpendabilityItemBuff.Buff_EXP_Rate * 0.01;
		
		mPlayerStat.EXP += exp * expRate;

		// A loop rather than an if, so one large gain can cross several levels, each pass giving a
		// skill point. NextEXP is read again on every pass after SetLevel rebuilds the stats.
		while (mPlayerStat.EXP >= mPlayerStat.NextEXP)
		{
			mPlayerStat.EXP -= mPlayerStat.NextEXP;
			Debug.Log("mPlayerStat.EXP : " + mPlayerStat.EXP);
			SetLevel((int)mPlayerStat.Level + 1);
			mSkillManager.SkillPoint += 1;
			result = true;

			SaveDataManager.instance.SetSkillPoint();
			
			// Adding the full maxima refills all three pools, because each Add method clamps at
			// its Total value.
			AddHP(TotalHP);
			AddMP(TotalMP);
			AddSP(TotalSP);
		}
		
		SaveDataManager.instance.SetCurrentEXP();

		return result;
	}

	public double GetCurrentExp()
	{
		return mPlayerStat.EXP;
	}

	public double GetNextExp()
	{
		return mPlayerStat.NextEXP;
	}
	
	/// <summary>
	/// Sets instance before any loading call and creates the containers before the load calls fill
	/// them. The rates are set to 1 before CalcedPlayerBase, so its TotalStatUpdate(true) starts
	/// the pools full before SetFirstStat loads the saved values.
	/// </summary>
	private void Awake()
	{
		FORCESTATE = PLAYERFORCEBEHAVIOR.FORCESTOP;

		instance = this;

		if (mPlayerStat == null)
		{
			mPlayerStat = new PlayerStat();
		}

		if (mPlayerEquipments == null)
		{
			mPlayerEquipments = new PlayerEquipments();
		}

		if (mExpendabilityItemBuff == null)
		{
			mExpendabilityItemBuff = new ExpendabilityBuffItemStat();
		}

		if (mSkillManager == null)
		{
			mSkillManager = new SkillManager();
		}

		if (mExpendabilityBuffDic == null)
		{
			mExpendabilityBuffDic = new Dictionary<string, ExpendabilityBuff>();
		}

		if (mExpendabilityBuffIconDic == null)
		{
			mExpendabilityBuffIconDic = new Dictionary<string, ItemBuffIconBehavior>();
		}

		Gold = SaveDataManager.instance.GetGold();
		mTotalSlotCount = SaveDataManager.instance.GetInventoryMaxSlot();
		SaveDataManager.instance.SetInventoryMaxSlot();

		mSkillManager.LoadSkill();
		mSkillManager.SkillPoint = SaveDataManager.instance.GetSkillPoint();
		
		mPlayerStat.Init();
		mPlayerStat.LoadSavedStatData();
		SaveDataManager.instance.LoadEquipItem();
		
		ItemDropManager.instance.CheckExpendabilityBuffItem();

		CurrentHPRate = 1;
		CurrentMPRate = 1;
		CurrentSPRate = 1;

		CalcedPlayerBase();
	}

	/// <summary>
	/// Rebuilds the Calced layer from level data, equipment and options, then refreshes buffs and
	/// calls TotalStatUpdate(true), which rescales the current pools to keep their fractions. Call
	/// it whenever level, equipment, skills or options change.
	/// </summary>
	public void CalcedPlayerBase()
	{
		mPlayerStat.Init();
		mPlayerStat.CalcStatUpByLevelData();
		mPlayerEquipments.CalcedAllEquipItemStats();

		CalcedSTR = mPlayerStat.STR;
		CalcedSTR += mPlayerEquipments.SpecialStatsResult.STR;
		CalcedSTR += mPlayerEquipments.LegendStatsResult.STR;
		
		if (LegendOptionManager.instance.isLegendOption("#그레이트 소드 - 드래곤슬레이어"))
		{
			CalcedSTR += 0.2;
		}
		else if (LegendOptionManager.instance.isLegendOption("#그레이트 소드 - 레바테인"))
		{
			CalcedSTR += 0.1;
		}

		if (LegendOptionManager.instance.isLegendOption("#성장의 돌 - 힘"))
		{
			CalcedSTR += 0.1;
		}

		// Set-bonus percent; the else-if chain means only the first of the three matching options
		// counts. For example, STR 1.5 with a 10 percent bonus becomes 1.65.
		double SetStatRate = 0;

		if (LegendOptionManager.instance.isLegendOption("#선발대의 전투복장"))
		{
			SetStatRate += 7;
		}
		else if (LegendOptionManager.instance.isLegendOption("#선발대의 황금 전투복장"))
		{
			SetStatRate += 10;
		}
		else if (LegendOptionManager.instance.isLegendOption("#특공대의 황금 전투복장"))
		{
			SetStatRate += 7;
		}

		CalcedSTR += CalcedSTR * (SetStatRate * 0.01);

		CalcedVIT = mPlayerStat.VIT;
		CalcedVIT += mPlayerEquipments.SpecialStatsResult.VIT;
		CalcedVIT += mPlayerEquipments.LegendStatsResult.VIT;

		if (LegendOptionManager.instance.isLegendOption("#성장의 돌 - 바이탈"))
		{
			CalcedVIT += 10;
		}

		SetStatRate = 0;

		// The Vitality skill adds 2 percent per level before the set bonus is added to the same
		// rate.
		SetStatRate += mSkillManager.GetSkillLevel("Vitality") * 2;

		if (LegendOptionManager.instance.isLegendOption("#선발대의 전투복장"))
		{
			SetStatRate += 7;
		}
		else if (LegendOptionManager.instance.isLegendOption("#선발대의 황금 전투복장"))
		{
			SetStatRate += 10;
		}
		else if (LegendOptionManager.instance.isLegendOption("#특공대의 황금 전투복장"))
		{
			SetStatRate += 7;
		}

		CalcedVIT += CalcedVIT * (SetStatRate * 0.01);

		CalcedDEX = mPlayerStat.DEX;
		CalcedDEX += mPlayerEquipments.SpecialStatsResult.DEX;
		CalcedDEX += mPlayerEquipments.LegendStatsResult.DEX;

		if (LegendOptionManager.instance.isLegendOption("#성장의 돌 - 덱스"))
		{
			CalcedDEX += 10;
		}

		SetStatRate = 0;

		if (LegendOptionManager.instance.isLegendOption("#선발대의 전투복장"))
		{
			SetStatRate += 7;
		}
		else if (LegendOptionManager.instance.isLegendOption("#선발대의 황금 전투복장"))
		{
			SetStatRate += 10;
		}
		else if (LegendOptionManager.instance.isLegendOption("#특공대의 황금 전투복장"))
		{
			SetStatRate += 7;
		}

		CalcedDEX += CalcedDEX * (SetStatRate * 0.01);

		CalcedHP = mPlayerStat.HP;
		CalcedHP += mPlayerEquipments.SpecialStatsResult.HP;
		CalcedHP += mPlayerEquipments.LegendStatsResult.HP;

		// Flat HP from the same three set options, with only the first match counting.
		if (LegendOptionManager.instance.isLegendOption("#선발대의 전투복장"))
		{
			CalcedHP += 150;
		}
		else if (LegendOptionManager.instance.isLegendOption("#선발대의 황금 전투복장"))
		{
			CalcedHP += 300;
		}
		else if (LegendOptionManager.instance.isLegendOption("#특공대의 황금 전투복장"))
		{
			CalcedHP += 150;
		}

		CalcedMP = mPlayerStat.MP;
		CalcedMP += mPlayerEquipments.BaseStatsResult.MPPerDan;
		CalcedMP += mPlayerEquipments.SpecialStatsResult.MP;
		CalcedMP += mPlayerEquipments.LegendStatsResult.MP;

		if (LegendOptionManager.instance.isLegendOption("#흡혼석"))
		{
			CalcedMP += (int)GetLevel() * 2.5;
		}

		double mpRate = 1;

		if (LegendOptionManager.instance.isLegendOption("#블루빈"))
		{
			mpRate += 0.3;
		}

		CalcedMP *= mpRate;

		// Applied after the mpRate multiply, so the two compound. For example, MP 100 with the 0.3
		// option and skill level 5 gives 100 × 1.3 = 130, then 130 + 13 = 143.
		CalcedMP += CalcedMP * (mSkillManager.GetSkillLevel("Magician") * 2 * 0.01);

		CalcedSP = mPlayerStat.SP;
		CalcedSP += mPlayerEquipments.SpecialStatsResult.SP;
		CalcedSP += mPlayerEquipments.LegendStatsResult.SP;
		// Each point of STR above 1 adds 500 SP, after the difference is rounded to two decimals
		// through an "N2" text round-trip. For example, STR 1.234 gives 0.23, which adds 115 SP.
		CalcedSP += 500 * double.Parse((CalcedSTR - 1).ToString("N2"));

		if (LegendOptionManager.instance.isLegendOption("#게프탈 반지"))
		{
			CalcedSP += (int)GetLevel() * 3;
		}

		CalcedEVA = mPlayerStat.EVA;
		CalcedEVA += mPlayerEquipments.SpecialStatsResult.EVA;
		CalcedEVA += mPlayerEquipments.LegendStatsResult.EVA;
		// Each whole DEX point above 1 adds 1 EVA, truncated toward zero, so DEX 3.7 adds 2.
		CalcedEVA += (int)(CalcedDEX - 1);

		SetStatRate = 0;
		if (LegendOptionManager.instance.isLegendOption("#성장의 돌 - 회피율"))
		{
			SetStatRate += 5;
		}
		SetStatRate += mSkillManager.GetSkillLevel("Improvisation") * 2;

		CalcedEVA += CalcedEVA * (SetStatRate * 0.01);

		CalcedACC = mPlayerStat.ACC;
		CalcedACC += mPlayerEquipments.SpecialStatsResult.ACC;
		CalcedACC += mPlayerEquipments.LegendStatsResult.ACC;
		// Two ACC per whole DEX point above 1, so DEX 3.7 adds 4.
		CalcedACC += 2 * (int)(CalcedDEX - 1);

		SetStatRate = 0;
		if (LegendOptionManager.instance.isLegendOption("#성장의 돌 - 명중률"))
		{
			SetStatRate += 5;
		}
		SetStatRate += mSkillManager.GetSkillLevel("Persistent") * 2;

		CalcedACC += CalcedACC * (SetStatRate * 0.01);

		CalcedCriticalChance = mPlayerStat.CriticalChance;
		CalcedCriticalChance += mPlayerEquipments.SpecialStatsResult.CriticalChance;
		CalcedCriticalChance += mPlayerEquipments.LegendStatsResult.CriticalChance;
		// DEX is rounded half away from zero after subtracting 0.5, then 1 is taken off and the
		// result multiplied by 0.2. DEX 3.7 gives round(3.2) = 3, which adds 0.4; DEX 1 gives
		// round(0.5) = 1, which adds nothing.
		CalcedCriticalChance += (0.2 * (Math.Round(CalcedDEX - 0.5, MidpointRounding.AwayFromZero) - 1));

		if (LegendOptionManager.instance.isLegendOption("#성장의 돌 - 치명타 확률"))
		{
			CalcedCriticalChance += 5;
		}

		CalcedCriticalChance += mSkillManager.GetSkillLevel("Weaknesswatch") * 2;

		CalcedCriticalDamage = mPlayerStat.CriticalDamage;
		CalcedCriticalDamage += mPlayerEquipments.SpecialStatsResult.CriticalDamage;
		CalcedCriticalDamage += mPlayerEquipments.LegendStatsResult.CriticalDamage;

		if (LegendOptionManager.instance.isLegendOption("#성장의 돌 - 치명타 데미지"))
		{
			CalcedCriticalDamage += 5;
		}

		CalcedCriticalDamage += mSkillManager.GetSkillLevel("Confidencestrike") * 4;

		CalcedRecoveryHP = mPlayerStat.RecoveryHP;
		CalcedRecoveryHP += mPlayerEquipments.BaseStatsResult.RecoveryHPPerDan_Rate;
		CalcedRecoveryHP += mPlayerEquipments.SpecialStatsResult.RecoveryHP;
		CalcedRecoveryHP += mPlayerEquipments.LegendStatsResult.RecoveryHP;
		// VIT, rounded the same way, adds that many percent of the recovery so far, with no minus
		// one. VIT 4.6 gives round(4.1) = 4, which adds 4 percent.
		CalcedRecoveryHP += CalcedRecoveryHP * (Math.Round(CalcedVIT - 0.5, MidpointRounding.AwayFromZero) * 0.01);

		if (LegendOptionManager.instance.isLegendOption("#성장의 돌 - 체력 회복량"))
		{
			CalcedRecoveryHP += 5;
		}

		CalcedRecoveryMP = mPlayerStat.RecoveryMP;
		CalcedRecoveryMP += mPlayerEquipments.BaseStatsResult.RecoveryMPPerDan_Rate;
		CalcedRecoveryMP += mPlayerEquipments.SpecialStatsResult.RecoveryMP;
		CalcedRecoveryMP += mPlayerEquipments.LegendStatsResult.RecoveryMP;

		if (LegendOptionManager.instance.isLegendOption("#성장의 돌 - 마나 회복량"))
		{
			CalcedRecoveryMP += 5;
		}

		CalcedRecoverySP = mPlayerStat.RecoverySP;
		CalcedRecoverySP += mPlayerEquipments.BaseStatsResult.RecoverySPPerDan_Rate;
		CalcedRecoverySP += mPlayerEquipments.SpecialStatsResult.RecoverySP;
		CalcedRecoverySP += mPlayerEquipments.LegendStatsResult.RecoverySP;

		// Endurance adds 0.5 recovery per level; the option below then adds 20 percent of the
		// whole sum, skill included.
		if (mSkillManager.GetSkillLevel("Endurance") > 0)
		{
			CalcedRecoverySP += mSkillManager.GetSkillLevel("Endurance") * 0.5;
		}

		if (LegendOptionManager.instance.isLegendOption("#성장의 돌 - 스태미너 회복량"))
		{
			CalcedRecoverySP += CalcedRecoverySP * 0.2;
		}

		CalcedMoveSpeedRate = mPlayerStat.MoveSpeedRate;
		CalcedMoveSpeedRate += mPlayerEquipments.SpecialStatsResult.MoveSpeedRate;

		if (LegendOptionManager.instance.isLegendOption("#성장의 돌 - 이동속도"))
		{
			CalcedMoveSpeedRate += 10;
		}

		// Endurance adds 10 plus one per level after the first, so level 3 adds 12.
		if (mSkillManager.GetSkillLevel("Endurance") > 0)
		{
			CalcedMoveSpeedRate += 10 + ((double)mSkillManager.GetSkillLevel("Endurance") - 1);
		}


		CalcedDEF = mPlayerStat.DEF;
		CalcedDEF += mPlayerEquipments.BaseStatsResult.DEF;
		CalcedDEF += mPlayerEquipments.SpecialStatsResult.DEF;
		CalcedDEF += mPlayerEquipments.LegendStatsResult.DEF;
		
		// The two lines together add 10.5 DEF per level; for example, level 10 adds 50 + 55 = 105.
		if (LegendOptionManager.instance.isLegendOption("#불멸의 반지"))
		{
			CalcedDEF += (int)GetLevel() * 5;
			CalcedDEF += ((int)GetLevel() * 5 * 1.1);
		}
		
		SetStatRate = 0;

		if (LegendOptionManager.instance.isLegendOption("#성장의 돌 - 방어력"))
		{
			SetStatRate += 5;
		}

		// Rockskin adds 1 percent per level, unlike the 2 percent per level of the other defensive
		// skills.
		SetStatRate += mSkillManager.GetSkillLevel("Rockskin");

		CalcedDEF += CalcedDEF * (SetStatRate * 0.01);

		CalcedMagicDEF = mPlayerStat.MagicDEF;
		CalcedMagicDEF += mPlayerEquipments.BaseStatsResult.MagicDEF;
		CalcedMagicDEF += mPlayerEquipments.SpecialStatsResult.MagicDEF;
		CalcedMagicDEF += mPlayerEquipments.LegendStatsResult.MagicDEF;
		
		if (LegendOptionManager.instance.isLegendOption("#비전미러 반지"))
		{
			CalcedMagicDEF += (int)GetLevel() * 10;
			// The 1.1 multiply covers the whole MagicDEF so far, including the per-level amount
			// just added.
			CalcedMagicDEF = CalcedMagicDEF * 1.1;
		}

		SetStatRate = 0;
		if (LegendOptionManager.instance.isLegendOption("#성장의 돌 - 마법 방어력"))
		{
			SetStatRate += 5;
		}
		SetStatRate += mSkillManager.GetSkillLevel("Visionresistance") * 2;

		CalcedMagicDEF += CalcedMagicDEF * (SetStatRate * 0.01);

		// Gathers a percentage bonus first; the branch below turns it into a speed by scaling a
		// base. For example, weapon speed 1.2 with 25 percent gives 1.5, while the other branch
		// uses a fixed 1.8 in place of the weapon speed.
		CalcedATKSpeed = 0;
		CalcedATKSpeed += mPlayerEquipments.BaseStatsResult.ATKSpeedRate;
		CalcedATKSpeed += mPlayerEquipments.SpecialStatsResult.ATKSpeedRate;
		CalcedATKSpeed += mPlayerEquipments.LegendStatsResult.ATKSpeedRate;


		if (LegendOptionManager.instance.isLegendOption("#바람의 고리"))
		{
			double level = (int)GetLevel();

			// Caps this option's bonus at 30 percentage points, reached at level 30.
			if (level > 30)
			{
				level = 30;
			}
			CalcedATKSpeed += level;
		}

		if (LegendOptionManager.instance.isLegendOption("#롱소드 - 성검 타로닉스"))
		{
			double level = 30;
			
			CalcedATKSpeed += level;
		}


		if (LegendOptionManager.instance.isLegendOption("#성장의 돌 - 공격속도"))
		{
			CalcedATKSpeed += 10;
		}

		if (LegendOptionManager.instance.isLegendOption("#선발대의 전투복장"))
		{
			CalcedATKSpeed += 10;
		}
		else if (LegendOptionManager.instance.isLegendOption("#선발대의 황금 전투복장"))
		{
			CalcedATKSpeed += 15;
		}
		else if (LegendOptionManager.instance.isLegendOption("#특공대의 황금 전투복장"))
		{
			CalcedATKSpeed += 10;
		}

		if (LegendOptionManager.instance.isLegendOption("#전광석화"))
		{
			CalcedATKSpeed = 1.8 + (1.8 * ((double)CalcedATKSpeed * 0.01));
		}
		else
		{
			CalcedATKSpeed = mPlayerEquipments.BaseStatsResult.WeaponATKSpeed + (mPlayerEquipments.BaseStatsResult.WeaponATKSpeed * ((double)CalcedATKSpeed * 0.01));
		}

		CalcedATK = 0;
		CalcedATK += mPlayerEquipments.BaseStatsResult.ATK;
		CalcedATK += mPlayerEquipments.SpecialStatsResult.ATK;
		CalcedATK += mPlayerEquipments.LegendStatsResult.ATK;

		if (LegendOptionManager.instance.isLegendOption("#광전사의 반지"))
		{
			CalcedATK += (int)GetLevel() * 3;
		}

		CalcedStumblePower = 0;
		CalcedStumblePower += mPlayerEquipments.BaseStatsResult.StumblePower;

		CalcedWeight = 0;
		CalcedWeight += mPlayerEquipments.BaseStatsResult.Weight;

		CalcedReduceUseSP_Rate = 0;

		// Buff sums are refreshed before the totals so that TotalStatUpdate sees the current
		// values.
		ExpendabilityBuffUpdate();

		mSkillManager.SkillBuffUpdate();

		TotalStatUpdate(true);

		SetFirstStat();
	}
	
	/// <summary>
	/// Adds or replaces the buff under its guid. If an icon already exists, it resets the icon's
	/// remaining seconds and fill and returns false; otherwise it returns true. For example, 60 of
	/// 300 seconds left gives a fill of 0.8.
	/// </summary>
	public bool AddExpendabilityBuff(string guid, ExpendabilityBuff buff)
	{
		if (mExpendabilityBuffDic.ContainsKey(guid))
		{
			mExpendabilityBuffDic[guid] = buff;
		}
		else
		{
			mExpendabilityBuffDic.Add(guid, buff);
		}

		if (mExpendabilityBuffIconDic.ContainsKey(guid))
		{
			int remainSec = (int)buff.ExpiredTime.Subtract(TorusTimeManager.instance.mCurrentTime).TotalSeconds;
			mExpendabilityBuffIconDic[guid].mRemainTime = remainSec;
			mExpendabilityBuffIconDic[guid].mEndTime = buff.time;
			mExpendabilityBuffIconDic[guid].mFade.fillAmount = 1.0f - ((float)remainSec / (float)buff.time);

			return false;
		}

		return true;
	}

	public bool GetExpendabilityBuff(string guid)
	{
		if (mExpendabilityBuffDic.ContainsKey(guid))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Zeroes the sum, then adds every buff in the dictionary. While the game is paused nothing
	/// expires. An expired buff is still counted in this pass before it is removed and its saved
	/// expiry reset to a default DateTime, so its effect ends on the next call.
	/// </summary>
	private void ExpendabilityBuffUpdate()
	{
		tempExpendabilityBuffItemKeyList.Clear();

		mExpendabilityItemBuff.Buff_STR = 0;
		mExpendabilityItemBuff.Buff_DEX = 0;
		mExpendabilityItemBuff.Buff_RecoveryHP = 0;
		mExpendabilityItemBuff.Buff_RecoveryMP = 0;
		mExpendabilityItemBuff.Buff_RecoverySP = 0;
		mExpendabilityItemBuff.Buff_MoveSpeedRate = 0;
		mExpendabilityItemBuff.Buff_ATKSpeedRate = 0;
		mExpendabilityItemBuff.Buff_EVA_Rate = 0;
		mExpendabilityItemBuff.Buff_ACC_Rate = 0;
		mExpendabilityItemBuff.Buff_CriticalChance = 0;
		mExpendabilityItemBuff.Buff_CriticalDamage = 0;
		mExpendabilityItemBuff.Buff_DEF_Rate = 0;
		mExpendabilityItemBuff.Buff_EXP_Rate = 0;

		// Keys are copied first because removing from the dictionary inside a foreach over Keys
		// would throw InvalidOperationException.
		foreach (string key in mExpendabilityBuffDic.Keys)
		{
			tempExpendabilityBuffItemKeyList.Add(key);
		}

		for (int i = 0; i < tempExpendabilityBuffItemKeyList.Count; i++)
		{
			string key = tempExpendabilityBuffItemKeyList[i];

			mExpendabilityItemBuff.Buff_STR += mExpendabilityBuffDic[key].Stat.Buff_STR;
			mExpendabilityItemBuff.Buff_DEX += mExpendabilityBuffDic[key].Stat.Buff_DEX;
			mExpendabilityItemBuff.Buff_RecoveryHP += mExpendabilityBuffDic[key].Stat.Buff_RecoveryHP;
			mExpendabilityItemBuff.Buff_RecoveryMP += mExpendabilityBuffDic[key].Stat.Buff_RecoveryMP;
			mExpendabilityItemBuff.Buff_RecoverySP += mExpendabilityBuffDic[key].Stat.Buff_RecoverySP;
			mExpendabilityItemBuff.Buff_MoveSpeedRate += mExpendabilityBuffDic[key].Stat.Buff_MoveSpeedRate;
			mExpendabilityItemBuff.Buff_ATKSpeedRate += mExpendabilityBuffDic[key].Stat.Buff_ATKSpeedRate;
			mExpendabilityItemBuff.Buff_EVA_Rate += mExpendabilityBuffDic[key].Stat.Buff_EVA_Rate;
			mExpendabilityItemBuff.Buff_ACC_Rate += mExpendabilityBuffDic[key].Stat.Buff_ACC_Rate;
			mExpendabilityItemBuff.Buff_CriticalChance += mExpendabilityBuffDic[key].Stat.Buff_CriticalChance;
			mExpendabilityItemBuff.Buff_CriticalDamage += mExpendabilityBuffDic[key].Stat.Buff_CriticalDamage;
			mExpendabilityItemBuff.Buff_DEF_Rate += mExpendabilityBuffDic[key].Stat.Buff_DEF_Rate;
			mExpendabilityItemBuff.Buff_EXP_Rate += mExpendabilityBuffDic[key].Stat.Buff_EXP_Rate;

			if (MainSystem.instance.GamePaused)
			{
				continue;
			}

			int compare = DateTime.Compare(mExpendabilityBuffDic[key].ExpiredTime, TorusTimeManager.instance.mCurrentTime);

			if (compare < 0)
			{
				SaveDataManager.instance.SetExpendabilityBuffItem(key, new DateTime());
				mExpendabilityBuffDic.Remove(key);
				// Its icon ends with it, also when the clock jumps (a server resync after time away).
				if (mExpendabilityBuffIconDic.ContainsKey(key)) mExpendabilityBuffIconDic[key].mRemainTime = 0;
			}
		}
	}

	/// <summary>
	/// Runs at the end of every CalcedPlayerBase, but loads the saved HP, MP and SP only the first
	/// time, after the totals exist.
	/// </summary>
	private void SetFirstStat()
	{
		if (isFirst == false)
		{
			SaveDataManager.instance.GetLastHPMPSP();
			isFirst = true;
		}
	}

	/// <summary>
	/// Negative amounts spend gold, and the result is floored at zero; for example, 100 minus 250
	/// leaves 0.
	/// </summary>
	public void AddGold(double gold)
	{
		Gold += gold;

		if (Gold < 0)
		{
			Gold = 0;
		}

		SaveDataManager.instance.SetGold();
	}

	/// <summary>
	/// Three outcomes. Above the maximum, HP is clamped and the grayscale is set to 1. At or below
	/// zero, a potion is tried and death follows if HP is still at or below zero. Otherwise the
	/// grayscale is set to 0.5 plus the HP fraction, so 40 of 100 gives 0.9.
	/// </summary>
	public void AddHP(double HP, bool isNotReduce = false)
	{
		if (isDead)
		{
			return;
		}
		
		CurrentHP += HP;

		if (CurrentHP > TotalHP)
		{
			MainSystem.instance.SetGrayScaleCamera(1f);
			CurrentHP = TotalHP;
		}
		else if (CurrentHP <= 0)
		{
			// The potion runs before death is decided; the check below sees HP after any potion
			// effect.
			PotionUIBehaviour.instance.UseHPPotion();

			if (CurrentHP <= 0)
			{
				CurrentHP = 0;

				if (isDead == false)
				{
					mSoundclipBehaviour.PlaySFX(9);
					isDead = true;
				}

				// With either buff active no EXP is lost; otherwise the player loses 2 percent of
				// NextEXP, floored at zero. For example, NextEXP 1000 costs 20.
				if (GetExpendabilityBuff("516f3aaa-fcc1-40ab-be1a-7a1aba9831d2"))
				{
					
				}
				else if (GetExpendabilityBuff("8011d3e0-8309-4e23-a800-57ef2b81ce38"))
				{
					
				}
				else
				{
					mPlayerStat.EXP -= mPlayerStat.NextEXP * 0.02;
				}

				if (mPlayerStat.EXP < 0)
				{
					mPlayerStat.EXP = 0;
				}
				SaveDataManager.instance.SetCurrentEXP();

				MainSystem.instance.OnYouDied();
				MainSystem.instance.SetGrayScaleCamera(0f);
			}
		}
		else
		{
			if (isDead == false)
			{
				float hpRate = (float)CurrentHP / (float)TotalHP;
				MainSystem.instance.SetGrayScaleCamera(0.5f + hpRate);
			}
		}
	}

	public void RendererOnOff(bool isOn)
	{
		GetComponent<PlayerAnimation>().mRenderer.enabled = isOn;
	}

	/// <summary>
	/// Only costs, which are negative amounts, are cut by the reduction percent unless isNotReduce
	/// is set; for example, -50 with 20 percent becomes -40. The option then calls AddHP with -(MP
	/// × 0.6), which for -40 is +24.
	/// </summary>
	public void AddMP(double MP, bool isNotReduce = false)
	{
		if (isNotReduce == false)
		{
			if (MP < 0)
			{
				MP = MP - (MP * ((double)TotalReduceUseMP_Rate * 0.01));

				if (LegendOptionManager.instance.isLegendOption("#등가교환 반지"))
				{
					AddHP(-(MP * 0.6));
				}
			}
		}

		CurrentMP += MP;

		if (CurrentMP > TotalMP)
		{
			CurrentMP = TotalMP;
		}
		else if (CurrentMP < 0)
		{
			CurrentMP = 0;
		}
	}

	/// <summary>
	/// Costs are cut the same way as in AddMP, then the result is clamped between 0 and TotalSP.
	/// </summary>
	public void AddSP(double SP, bool isNotReduce = false)
	{
		if (isNotReduce == false)
		{
			if (SP < 0)
			{
				SP = SP - (SP * ((double)TotalReduceUseSP_Rate * 0.01));
			}
		}

		CurrentSP += SP;

		if (CurrentSP > TotalSP)
		{
			CurrentSP = TotalSP;
		}
		else if (CurrentSP < 0)
		{
			CurrentSP = 0;
		}
	}

	/// <summary>
	/// Runs consumable buffs, then skill buffs, then totals. Without the first flag,
	/// TotalStatUpdate only clamps the current pools down and does not rescale them.
	/// </summary>
	private void FixedUpdate()
	{
		if (MainSystem.instance.GamePaused)
		{
			return;
		}

		ExpendabilityBuffUpdate();

		mSkillManager.SkillBuffUpdate();

		TotalStatUpdate();
	}

	/// <summary>
	/// The parameter hides the isFirst field. When it is true, each pool is rebuilt from its stored
	/// rate before clamping; each rate is then stored again for the next rebuild.
	/// </summary>
	public void TotalStatUpdate(bool isFirst = false)
	{
		ratetemp = 0;

		TotalSTR = CalcedSTR + mSkillManager.SkillBuffSTR + mExpendabilityItemBuff.Buff_STR;
		TotalVIT = CalcedVIT + mSkillManager.SkillBuffVIT;
		TotalDEX = CalcedDEX + mSkillManager.SkillBuffDEX + mExpendabilityItemBuff.Buff_DEX;

		// VIT, rounded half away from zero after subtracting 0.5, minus 1, is a percent bonus. VIT
		// 11 gives round(10.5) = 11, so 10 percent, and 1000 HP becomes 1100.
		TotalHP = CalcedHP + (CalcedHP * ((Math.Round(TotalVIT - 0.5, MidpointRounding.AwayFromZero) - 1) * 0.01));

		if (LegendOptionManager.instance.isLegendOption("#바스타드 소드 - 캐슬가더"))
		{
			TotalHP *= 1.2;
		}

		if (isFirst == true)
		{
			CurrentHP = TotalHP * CurrentHPRate;
		}

		if (CurrentHP > TotalHP)
		{
			CurrentHP = TotalHP;
		}

		CurrentHPRate = CurrentHP / TotalHP;
		TotalMP = CalcedMP + (CalcedMP * ((double)mSkillManager.SkillBuffMP_Rate * 0.01)) + mSkillManager.SkillBuffMP;

		if (LegendOptionManager.instance.isLegendOption("#에스터크 - 교양"))
		{
			TotalMP += (int)GetLevel() * 3;
		}
		else if (LegendOptionManager.instance.isLegendOption("#롱소드 - 이블아더"))
		{
			// Reads the first item in the weapon slot, so an item must be equipped there while
			// this option is active.
			TotalMP += mPlayerEquipments.GetEquipedItem(EQUIPPARTS.무기)[0].BaseStatsResult.ATK * 0.7;
		}

		if (isFirst == true)
		{
			CurrentMP = TotalMP * CurrentMPRate;
		}

		if (CurrentMP > TotalMP)
		{
			CurrentMP = TotalMP;
		}

		CurrentMPRate = CurrentMP / TotalMP;
		// Each point of skill STR buff adds 500 SP, the same rate CalcedPlayerBase uses per point
		// of STR above 1.
		TotalSP = CalcedSP + (CalcedSP * ((double)mSkillManager.SkillBuffSP_Rate * 0.01)) + (mSkillManager.SkillBuffSTR * 500);

		if (isFirst == true)
		{
			CurrentSP = TotalSP * CurrentSPRate;
		}

		if (CurrentSP > TotalSP)
		{
			CurrentSP = TotalSP;
		}

		CurrentSPRate = CurrentSP / TotalSP;
		// The skill DEX buff feeds EVA one to one, ACC two to one and crit chance at 0.2, matching
		// the per-DEX rules of the base layer, and is added before the percent bonuses.
		TotalEVA = CalcedEVA + mSkillManager.SkillBuffDEX + ((CalcedEVA + mSkillManager.SkillBuffDEX) * (((double)mSkillManager.SkillBuffEVA_Rate + mExpendabilityItemBuff.Buff_EVA_Rate) * 0.01));

		if (LegendOptionManager.instance.isLegendOption("#레이피어 - 실버 스팅거"))
		{
			TotalEVA *= 1.1;
		}
		else if (LegendOptionManager.instance.isLegendOption("#플랑베르쥬 - 레드테일"))
		{
			TotalEVA *= 1.3;
		}

		TotalACC = CalcedACC + (mSkillManager.SkillBuffDEX * 2) + ((CalcedACC + (mSkillManager.SkillBuffDEX * 2)) * (((double)mSkillManager.SkillBuffACC_Rate + mExpendabilityItemBuff.Buff_ACC_Rate) * 0.01));

		TotalCriticalChance = CalcedCriticalChance + (mSkillManager.SkillBuffDEX * 0.2) + mSkillManager.SkillBuffCriticalChance + mExpendabilityItemBuff.Buff_CriticalChance;
		TotalCriticalDamage = CalcedCriticalDamage + mSkillManager.SkillBuffCriticalDamage + mExpendabilityItemBuff.Buff_CriticalDamage;

		// One option fixes crit chance at 100 and takes 30 off crit damage.
		if (LegendOptionManager.instance.isLegendOption("#발키리소드 - 아이언스톰"))
		{
			TotalCriticalChance = 100;
			TotalCriticalDamage -= 30;
		}
		else if (LegendOptionManager.instance.isLegendOption("#츠바이한더 - 아론다이트"))
		{
			TotalCriticalDamage += 30;
		}
		
		TotalRecoveryHP = CalcedRecoveryHP + mExpendabilityItemBuff.Buff_RecoveryHP;
		TotalRecoveryMP = CalcedRecoveryMP + mSkillManager.SkillBuffRecoveryMP + mExpendabilityItemBuff.Buff_RecoveryMP;

		if (LegendOptionManager.instance.isLegendOption("#무한의 고리"))
		{
			// This option's recovery bonus doubles while either HP or MP is at or below half.
			if (((CurrentHP / TotalHP) <= 0.5) || ((CurrentMP / TotalMP) <= 0.5))
			{
				TotalRecoveryHP += 20;
				TotalRecoveryMP += 10;
			}
			else
			{
				TotalRecoveryHP += 10;
				TotalRecoveryMP += 5;
			}
		}

		// VIT, rounded as for HP and minus 1, is a percent, then the skill rate multiplies, then
		// the flat buff is added. For example, 10 recovery with VIT 6 gives round(5.5) = 6, so 5
		// percent, 10.5, then 12.6 with a 20 percent skill buff.
		TotalRecoverySP = (CalcedRecoverySP + (CalcedRecoverySP * (Math.Round(CalcedVIT - 0.5, MidpointRounding.AwayFromZero) - 1) * 0.01)) * (1 + ((double)mSkillManager.SkillBuffRecoverySP_Rate * 0.01)) + mExpendabilityItemBuff.Buff_RecoverySP;

		TotalMoveSpeedRate = CalcedMoveSpeedRate + mSkillManager.SkillBuffMoveSpeedRate;
		// DEF and MagicDEF both use the single consumable Buff_DEF_Rate.
		TotalDEF = CalcedDEF + (CalcedDEF * (((double)mSkillManager.SkillBuffDEF_Rate + mExpendabilityItemBuff.Buff_DEF_Rate) * 0.01));

		if (LegendOptionManager.instance.isLegendOption("#레이피어 - 실버 스팅거"))
		{
			TotalDEF *= 0.9;
		}

		// TotalATK is recomputed below, so this reads the value from the previous call.
		if (LegendOptionManager.instance.isLegendOption("#글라디우스 - 환희의 응답"))
		{
			TotalDEF += (TotalATK * 0.2);
		}

		TotalMagicDEF = CalcedMagicDEF + (CalcedMagicDEF * (((double)mSkillManager.SkillBuffMagicDEF_Rate + mExpendabilityItemBuff.Buff_DEF_Rate) * 0.01));
		TotalATKSpeed = CalcedATKSpeed + (CalcedATKSpeed * (((double)mSkillManager.SkillBuffATKSpeed + mExpendabilityItemBuff.Buff_ATKSpeedRate) * 0.01));
		
		// STR acts as a multiplier on equipment attack. For example, ATK 200 with STR 1.5 gives
		// 300, and with the 15 percent option, 345.
		double ATKValueSTRValue = (double)CalcedATK * (double)TotalSTR;

		double tempRate = 0;

		if (LegendOptionManager.instance.isLegendOption("#피의서약"))
		{
			tempRate += 15;
		}

		TotalATK = ATKValueSTRValue + (ATKValueSTRValue * (((double)mSkillManager.SkillBuffATK_Rate + tempRate) * 0.01));

		if (LegendOptionManager.instance.isLegendOption("#발키리소드 - 라이트닝로어"))
		{
			// Uses the TotalDEF already computed in this call.
			TotalATK += (TotalDEF * 0.1);
		}

		TotalStumblePower = CalcedStumblePower;
		TotalWeight = CalcedWeight - (CalcedWeight * ((double)mSkillManager.SkillBuffReduceUseSP_Rate * 0.01));
		TotalReduceUseSP_Rate = CalcedReduceUseSP_Rate + mSkillManager.SkillBuffReduceUseSP_Rate;
		TotalReduceUseMP_Rate = mSkillManager.SkillBuffReduceUseMP_Rate;

		// Base speed scaled by the skill and consumable percents together; for example, 5 with 20
		// and 10 percent gives 6.5.
		MoveSpeed = BaseMoveSpeed + (BaseMoveSpeed * (((double)TotalMoveSpeedRate + mExpendabilityItemBuff.Buff_MoveSpeedRate) * 0.01));
	}
	
}
