using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The component on every monster prefab: who the monster is, its stats, its timed conditions and
/// what it gives on death. ObjectManager.AddMonster clones the prefab and calls Init.
/// </summary>
public class MonsterInfo : MonoBehaviour
{
    public ObscuredString MonsterGUID;
    public string MonsterName;
    public MONSTERBASETYPE MonsterType;
    public MONSTERSTYLE MonsterStyle;
    public MONSTERATTACKTYPE MonsterAttackType;
    public ObscuredInt Level;
    public ObscuredDouble MoveSpeed;
    public ObscuredDouble MoneyCount;
    public ObscuredDouble mEXP;
    // 보스 재생성 대기시간(분)
    public ObscuredInt GenAddMinute;

    /// <summary>
    /// Level-based stats made by Init from StaticMonsterStats. ATKSpeed has no shared value there, so
    /// the prefab's own BaseMonsterStats.ATKSpeed is kept (and a boss's HP).
    /// </summary>
    public BaseMonsterStats BaseMonsterStats = new BaseMonsterStats();
    // 현재 능력치 (HP, StumbleHP 가 전투 중 줄어든다)
    public BaseMonsterStats MonsterStats = new BaseMonsterStats();
    // 현재 능력치 + 상태이상
    public BaseMonsterStats CalcedMonsterStats = new BaseMonsterStats();
    public ObscuredDouble MaxHP;
    public ObscuredDouble MaxStumbleHP;

    // 드랍: chances are percent (0-100). An entry without mItem draws from ItemDropManager's
    // common pool of its grade (반지아이템 → rings, 유니크아이템 → uniques, else normal).
    public List<ExtraDropItem> mExtraDropItemList = new List<ExtraDropItem>();
    public float mCrystalDropChance;
    public float mSoulStoneDropChance;
    public DropItemBehaviour mDropItemPrefab;
    public DropMoneyBehaviour mDropMoneyPrefab;
    public DropCrystalBehaviour mDropCrystalPrefab;
    public DropSoulStoneBehaviour mDropSoulStonePrefab;

    private MONSTERCONTIDION mCondition;
    private Dictionary<MONSTERCONTIDION, float> mConditionRetainTime;
    private double mEarnEXP;

    // Stone tiers by monster level, rarest first (the mining camp's table): a tier needs its
    // roll (percent) and its level; otherwise the lowest stone drops.
    static readonly float[] StoneRoll = { 0.5f, 1f, 3f, 5f, 10f, 20f };
    static readonly int[] CrystalLevel = { 60, 50, 40, 30, 20, 10 };
    static readonly CRYSTALINFO[] CrystalTier = { CRYSTALINFO.강렬한_푸른빛_크리스탈, CRYSTALINFO.푸른_크리스탈,
        CRYSTALINFO.상급_크리스탈, CRYSTALINFO.중급_크리스탈, CRYSTALINFO.하급_크리스탈, CRYSTALINFO.빛바랜_크리스탈 };
    static readonly float[] SoulStoneRoll = { 0.5f, 1f, 5f, 10f };
    static readonly int[] SoulStoneLevel = { 50, 40, 30, 20 };
    static readonly SOULSTONEINFO[] SoulStoneTier = { SOULSTONEINFO.찬란한_소울스톤, SOULSTONEINFO.완전한_소울스톤,
        SOULSTONEINFO.불안정_소울스톤, SOULSTONEINFO.빛바랜_소울스톤 };

    /// <summary>
    /// A map with a level (MapLevel above 0) sets the monster's level. Stats are the level-1 values
    /// plus the per-level rise times (Level - 1); HP and StumbleHP start full.
    /// </summary>
    public void Init(int mapLevel)
    {
        if (mapLevel > 0)
        {
            Level = mapLevel;
        }
        int lv = (int)Level - 1;

        BaseMonsterStats stats = new BaseMonsterStats();
        stats.HP = AtLevel(StaticMonsterStats.MonsterBaseStat_HP, StaticMonsterStats.MonsterBaseStat_UP_HP, lv);
        // A boss keeps the prefab's HP: BossHPBarBehaviour counts its 100-HP layers from it in Awake.
        if (MonsterType == MONSTERBASETYPE.보스) stats.HP = BaseMonsterStats.HP;
        stats.ATK = AtLevel(StaticMonsterStats.MonsterBaseStat_ATK, StaticMonsterStats.MonsterBaseStat_UP_ATK, lv);
        stats.MagicATK = AtLevel(StaticMonsterStats.MonsterBaseStat_MagicATK, StaticMonsterStats.MonsterBaseStat_UP_MagicATK, lv);
        stats.StumbleHP = AtLevel(StaticMonsterStats.MonsterBaseStat_StumbleHP, StaticMonsterStats.MonsterBaseStat_UP_StumbleHP, lv);
        stats.DEF = AtLevel(StaticMonsterStats.MonsterBaseStat_DEF, StaticMonsterStats.MonsterBaseStat_UP_DEF, lv);
        stats.MagicDEF = AtLevel(StaticMonsterStats.MonsterBaseStat_MagicDEF, StaticMonsterStats.MonsterBaseStat_UP_MagicDEF, lv);
        stats.ACC = AtLevel(StaticMonsterStats.MonsterBaseStat_ACC, StaticMonsterStats.MonsterBaseStat_UP_ACC, lv);
        stats.EVA = AtLevel(StaticMonsterStats.MonsterBaseStat_EVA, StaticMonsterStats.MonsterBaseStat_UP_EVA, lv);
        stats.MoveSpeedRate = AtLevel(StaticMonsterStats.MonsterBaseStat_MoveSpeedRate, StaticMonsterStats.MonsterBaseStat_UP_MoveSpeedRate, lv);
        stats.ATKRange = AtLevel(StaticMonsterStats.MonsterBaseStat_ATKRange, StaticMonsterStats.MonsterBaseStat_UP_ATKRange, lv);
        stats.CatchRange = AtLevel(StaticMonsterStats.MonsterBaseStat_CatchRange, StaticMonsterStats.MonsterBaseStat_UP_CatchRange, lv);
        stats.ATKSpeed = BaseMonsterStats.ATKSpeed;
        BaseMonsterStats = stats;

        MaxHP = stats.HP;
        MaxStumbleHP = stats.StumbleHP;
        // New blocks, so a clone never shares its live stats with the prefab or another clone.
        MonsterStats = new BaseMonsterStats();
        CopyStats(stats, MonsterStats);
        CalcedMonsterStats = new BaseMonsterStats();
        mCondition = MONSTERCONTIDION.기본;
        mConditionRetainTime = null;
        UpdateMonsetStatResult();
    }

    static double AtLevel(double baseStat, double upPerLevel, int lv)
    {
        return baseStat + upPerLevel * lv;
    }

    static void CopyStats(BaseMonsterStats from, BaseMonsterStats to)
    {
        to.HP = from.HP;
        to.ATK = from.ATK;
        to.MagicATK = from.MagicATK;
        to.StumbleHP = from.StumbleHP;
        to.DEF = from.DEF;
        to.MagicDEF = from.MagicDEF;
        to.ACC = from.ACC;
        to.EVA = from.EVA;
        to.MoveSpeedRate = from.MoveSpeedRate;
        to.ATKRange = from.ATKRange;
        to.CatchRange = from.CatchRange;
        to.ATKSpeed = from.ATKSpeed;
    }

    /// <summary>
    /// CalcedMonsterStats = MonsterStats with the active conditions applied: each DEF-down
    /// condition takes 20 % of DEF (the Falchion's stated figure; nothing states the chain's, so it
    /// uses the same).
    /// </summary>
    public void UpdateMonsetStatResult()
    {
        CopyStats(MonsterStats, CalcedMonsterStats);
        double defRate = 1;
        if (ConditionCheck(MONSTERCONTIDION.정의의사슬방어력감소))
        {
            defRate -= 0.2;
        }
        if (ConditionCheck(MONSTERCONTIDION.팔치온에메랄드커터_방어력3초간20퍼감소))
        {
            defRate -= 0.2;
        }
        CalcedMonsterStats.DEF = (double)MonsterStats.DEF * defRate;
    }

    /// <summary>
    /// Sets the condition for time seconds, replacing any time left. A time of 0 lasts until the
    /// next ConditionBehavior, so callers that want it kept set it again every step.
    /// </summary>
    public void SetCondition(MONSTERCONTIDION condition, float time = 0f)
    {
        if (mConditionRetainTime == null)
        {
            mConditionRetainTime = new Dictionary<MONSTERCONTIDION, float>();
        }
        mConditionRetainTime[condition] = time;
        mCondition |= condition;
        UpdateMonsetStatResult();
    }

    public void ReleaseCondition(MONSTERCONTIDION condition)
    {
        // XOR clears the bit only because of this guard.
        if (!ConditionCheck(condition))
        {
            return;
        }
        mConditionRetainTime.Remove(condition);
        mCondition ^= condition;
        UpdateMonsetStatResult();
    }

    public bool ConditionCheck(MONSTERCONTIDION condition)
    {
        return (mCondition & condition) != 0;
    }

    /// <summary>
    /// Called once per FixedUpdate: counts every condition down and releases the ones run out.
    /// </summary>
    public void ConditionBehavior()
    {
        if (mCondition == MONSTERCONTIDION.기본)
        {
            return;
        }
        List<MONSTERCONTIDION> keys = new List<MONSTERCONTIDION>(mConditionRetainTime.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            mConditionRetainTime[keys[i]] -= Time.deltaTime;
            if (mConditionRetainTime[keys[i]] <= 0f)
            {
                ReleaseCondition(keys[i]);
            }
        }
    }

    // 경험치50퍼일반 몬스터는 경험치 50%
    public void ExpCalc()
    {
        mEarnEXP = (double)mEXP;
        if (MonsterType == MONSTERBASETYPE.경험치50퍼일반)
        {
            mEarnEXP *= 0.5;
        }
    }

    public void AddExp()
    {
        PlayerManager.getInstance().AddExp(mEarnEXP);
    }

    /// <summary>
    /// Each drop list entry rolls its own chance; the item's level (dan) is the monster's level.
    /// </summary>
    public void MakeDropItem()
    {
        for (int i = 0; i < mExtraDropItemList.Count; i++)
        {
            ExtraDropItem drop = mExtraDropItemList[i];
            if (Random.Range(0f, 100f) >= drop.mChance)
            {
                continue;
            }
            BaseItem item = drop.mItem;
            if (item == null)
            {
                if (drop.mType == EQUIPITEMTYPE.반지아이템)
                    item = ItemDropManager.instance.SelectRandomItem_장비_반지();
                else if (drop.mType == EQUIPITEMTYPE.유니크아이템)
                    item = ItemDropManager.instance.SelectRandomItem_장비_유니크();
                else
                    item = ItemDropManager.instance.SelectRandomItem_장비_일반();
            }
            // An empty pool gives nothing.
            if (item == null)
            {
                continue;
            }
            // DROPITEMTYPE numbers each grade one higher than EQUIPITEMTYPE.
            MakeDrop(mDropItemPrefab).SetDropItem(item, (DROPITEMTYPE)((int)drop.mType + 1), drop.mType, (int)Level);
        }
    }

    public void MakeDropMoney(int money)
    {
        MakeDrop(mDropMoneyPrefab).SetMoneyIcon(money);
    }

    public void MakeDropCrystal()
    {
        if (Random.Range(0f, 100f) >= mCrystalDropChance)
        {
            return;
        }
        int tier = StoneTier(StoneRoll, CrystalLevel);
        MakeDrop(mDropCrystalPrefab).SetDropInfo(tier < 0 ? CRYSTALINFO.크리스탈_조각 : CrystalTier[tier]);
    }

    public void MakeDropSoulStone()
    {
        if (Random.Range(0f, 100f) >= mSoulStoneDropChance)
        {
            return;
        }
        int tier = StoneTier(SoulStoneRoll, SoulStoneLevel);
        MakeDrop(mDropSoulStonePrefab).SetDropInfo(tier < 0 ? SOULSTONEINFO.소울스톤_파편 : SoulStoneTier[tier]);
    }

    int StoneTier(float[] roll, int[] minLevel)
    {
        float percent = Random.Range(0f, 100f);
        for (int i = 0; i < roll.Length; i++)
        {
            if (percent < roll[i] && (int)Level >= minLevel[i])
            {
                return i;
            }
        }
        return -1;
    }

    // Drops appear where the monster died, under ObjectManager's OtherObjects so a map change clears them.
    T MakeDrop<T>(T prefab) where T : Component
    {
        T drop = Instantiate(prefab, transform.position, Quaternion.Euler(0, 0, 0));
        ObjectManager.instance.AddOtherObjects(drop.transform);
        return drop;
    }
}
