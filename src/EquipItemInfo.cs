/*
 * Builds and recalculates the stats of one piece of equipment from its grade (ItemType), slot
 * (ItemParts), Dan and Reinforce. It picks which special and legend stats the item carries, rolls
 * a percentage penalty per stat, and turns those rolls plus tuning entries on StaticItemStats into
 * the *Result structs. ObtainInit creates a fresh item and LoadItemData restores one from a flat
 * JObject; both then run DanResult_BaseStat, DanResult_SpecialStat, DanResult_LegendStat and
 * SetExtraLegendStat_Result in that order. Stat names in the select lists are field names read by
 * reflection, so the result structs, the rate structs and the "SpecialStat_UP_<name>" /
 * "LegendStat_UP_<name>" tuning entries are all matched by name.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;

public class EquipItemInfo : BaseItem
{
    /// <summary>
    /// Grade of the item; its enum order matters, since LoadItemData uses &gt;= comparisons and the
    /// select methods map each grade to a count of special and legend stats.
    /// </summary>
    public EQUIPITEMTYPE ItemType;
    public EQUIPPARTS ItemParts;
    /// <summary>
    /// Dan 0 makes the special and legend rate setters and result builders return without doing
    /// anything.
    /// </summary>
    public ObscuredInt Dan;//강화단수
    /// <summary>
    /// Each point adds 5% of the rolled ATK, DEF, MagicDEF and StumblePower in DanResult_BaseStat.
    /// </summary>
    public ObscuredInt Reinforce;//강화수치    

    // 옵션 랜덤 변수들
    [HideInInspector] public BaseEquipItemStats BaseStatsRandomRate;
    [HideInInspector] public SpecialEquipItemStats SpecialStatsRandomRate;
    [HideInInspector] public LegendEquipItemStats LegendStatsRandomRate;

    /// <summary>
    /// Percent scale for the Dan-derived ATK, DEF, MagicDEF, StumblePower and Weight (100 keeps the
    /// full value); MPPerDan is multiplied by Dan, ATKSpeedRate is used as is, and the recovery
    /// entries are percent per Dan.
    /// </summary>
    public BaseEquipItemStats BaseOptions;  //기본옵션
    /// <summary>
    /// Holds only the reinforcement bonus part of each base stat, rebuilt on every
    /// DanResult_BaseStat call.
    /// </summary>
    [HideInInspector] public BaseEquipItemStats BaseOptions_ReinforceResult;  //기본옵션 강화옵션 적용 결과
    /// <summary>
    /// Paired with BaseStatsRandomRate by field index, not by name; a true flag forces that stat's
    /// rolled rate to 0.
    /// </summary>
    public BaseEquipItemStatsFixed BaseOptionFixed; //기본옵션 고정여부

    // 각 단수에 따른 옵션 수치 결과
    [HideInInspector] public BaseEquipItemStats BaseStatsResult;
    [HideInInspector] public SpecialEquipItemStats SpecialStatsResult;
    [HideInInspector] public LegendEquipItemStats LegendStatsResult;
    /// <summary>
    /// Filled only from the "$&lt;field&gt;@&lt;number&gt;" form of UniqueOption, separate from
    /// LegendStatsResult.
    /// </summary>
    [HideInInspector] public LegendEquipItemStats ExtraLegendStatsResult; //기본 레전드 옵션 외에 추가된 레전드옵션 결과
    public UniqueEquipItemOptions UniqueOption; //유니크아이템의 경우 사용할 옵션
    [HideInInspector] public string DescriptionResult; //설명문에 적용된 결과

    /// <summary>
    /// Names of fields on the special stat structs; LoadItemData reads this list from a JSON string
    /// stored under its own key.
    /// </summary>
    [HideInInspector] public List<string> SpecialStatSelectList;
    [HideInInspector] public List<string> LegendStatSelectList;

    /// <summary>
    /// Rate written instead of a random roll when a setter is called with isRandomFix true;
    /// DoRandomFix sets it and ChangeBaseStatMax sets it to 0.
    /// </summary>
    private ObscuredFloat FixRand;

    public EquipItemInfo()
    {
    }

    /// <summary>
    /// Returns the grade as its integer enum value.
    /// </summary>
    public override int GetPanelGrade()
    {
        return (int)ItemType;
    }

    public override int GetDan()
    {
        return (int)Dan;
    }

    public override int GetReinforce()
    {
        return (int)Reinforce;
    }
    // Use this for initialization
    void Awake()
    {
        // Starts with no fixed rate, so a fixed-mode call before DoRandomFix writes 0.
        FixRand = 0f;
    }

    void Start()
    {
    }

    /// <summary>
    /// Changes only the grade; selections, rates and results stay as they were until a reselect or
    /// recompute method runs.
    /// </summary>
    public void ChangeType(EQUIPITEMTYPE type)
    {
        ItemType = type;
    }

    /// <summary>
    /// Rolls a new item. Selections depend on ItemType, so the grade must be set before this call.
    /// </summary>
    public override void ObtainInit(int dan = 0)
    {
        // A freshly obtained item starts unreinforced.
        this.Reinforce = 0;
        if (dan < 0)
        {
            dan = 0;
        }
        else if (dan == 0)
        {
            // Range with int bounds excludes the upper bound, so the rolled Dan is 1 to 149.
            this.Dan = UnityEngine.Random.Range(1, 150);
        }
        else
        {
            this.Dan = dan;
        }

        // Each obtain gets a new identifier string.
        ObtainGUID = System.Guid.NewGuid().ToString();

        // Stat names are picked first because the rate loops below walk these lists.
        SetRandomStatSelect_SpecialStats();
        SetRandomStatSelect_LegendStats();

        // Base rates are rolled for every base field at once, not per selected stat.
        SetRandomRate_BaseStats("all");
        for (int i = 0; i < SpecialStatSelectList.Count; i++)
        {
            SetRandomRate_SpecialStats(SpecialStatSelectList[i]);
        }
        for (int i = 0; i < LegendStatSelectList.Count; i++)
        {
            SetRandomRate_LegendStats(LegendStatSelectList[i]);
        }

        // Results are built only after all rates exist; the extra legend stat comes last and uses
        // only Dan and UniqueOption.
        DanResult_BaseStat();
        DanResult_SpecialStat();
        DanResult_LegendStat();
        SetExtraLegendStat_Result();
    }


    /// <summary>
    /// Restores a saved item from keys named "&lt;Struct&gt;.&lt;Field&gt;". Only ExpiredDate is
    /// checked for presence; every other key is read unconditionally. Nothing is re-rolled: results
    /// are rebuilt from the stored Dan, Reinforce, rates and selections.
    /// </summary>
    public void LoadItemData(JObject jobject)
    {
        this.ObtainGUID = jobject["ObtainGUID"].Value<string>();
        this.Dan = jobject["Dan"].Value<int>();
        this.Reinforce = jobject["Reinforce"].Value<int>();

        if (jobject["ExpiredDate"] != null)
        {
            string expireDate = jobject["ExpiredDate"].Value<string>();
            // DateTime.Parse reads the text with the current culture.
            this.ExpiredDate = System.DateTime.Parse(expireDate);
        }

        //기본옵션 랜덤
        this.BaseStatsRandomRate.WeaponATKSpeed = jobject["BaseStatsRandomRate.WeaponATKSpeed"].Value<double>();
        this.BaseStatsRandomRate.ATKSpeedRate = jobject["BaseStatsRandomRate.ATKSpeedRate"].Value<double>();

        this.BaseStatsRandomRate.DEF = jobject["BaseStatsRandomRate.DEF"].Value<double>();
        this.BaseStatsRandomRate.MagicDEF = jobject["BaseStatsRandomRate.MagicDEF"].Value<double>();
        this.BaseStatsRandomRate.ATK = jobject["BaseStatsRandomRate.ATK"].Value<double>();
        this.BaseStatsRandomRate.StumblePower = jobject["BaseStatsRandomRate.StumblePower"].Value<double>();
        this.BaseStatsRandomRate.Weight = jobject["BaseStatsRandomRate.Weight"].Value<double>();
        this.BaseStatsRandomRate.MPPerDan = jobject["BaseStatsRandomRate.MPPerDan"].Value<double>();

        this.BaseStatsRandomRate.RecoveryMPPerDan_Rate = jobject["BaseStatsRandomRate.RecoveryMPPerDan_Rate"].Value<double>();
        this.BaseStatsRandomRate.RecoverySPPerDan_Rate = jobject["BaseStatsRandomRate.RecoverySPPerDan_Rate"].Value<double>();
        this.BaseStatsRandomRate.RecoveryHPPerDan_Rate = jobject["BaseStatsRandomRate.RecoveryHPPerDan_Rate"].Value<double>();


        // The grade must be read before the two checks below, because they decide which rate
        // blocks exist in the saved data.
        this.ItemType = (EQUIPITEMTYPE)jobject["ItemType"].Value<int>();
        //스페셜옵션 랜덤
        if (this.ItemType >= EQUIPITEMTYPE.고급아이템)
        {
            // The list is stored as a JSON string inside the object, so it is decoded a second
            // time here.
            this.SpecialStatSelectList = JsonConvert.DeserializeObject<List<string>>(jobject["SpecialStatSelectList"].Value<string>());

            SpecialStatsRandomRate.STR = jobject["SpecialStatsRandomRate.STR"].Value<double>();
            SpecialStatsRandomRate.VIT = jobject["SpecialStatsRandomRate.VIT"].Value<double>();
            SpecialStatsRandomRate.DEX = jobject["SpecialStatsRandomRate.DEX"].Value<double>();
            SpecialStatsRandomRate.EVA = jobject["SpecialStatsRandomRate.EVA"].Value<double>();
            SpecialStatsRandomRate.ACC = jobject["SpecialStatsRandomRate.ACC"].Value<double>();
            SpecialStatsRandomRate.CriticalChance = jobject["SpecialStatsRandomRate.CriticalChance"].Value<double>();
            SpecialStatsRandomRate.CriticalDamage = jobject["SpecialStatsRandomRate.CriticalDamage"].Value<double>();

            SpecialStatsRandomRate.DEF = jobject["SpecialStatsRandomRate.DEF"].Value<double>();
            SpecialStatsRandomRate.MagicDEF = jobject["SpecialStatsRandomRate.MagicDEF"].Value<double>();
            SpecialStatsRandomRate.HP = jobject["SpecialStatsRandomRate.HP"].Value<double>();
            SpecialStatsRandomRate.MP = jobject["SpecialStatsRandomRate.MP"].Value<double>();
            SpecialStatsRandomRate.ATK = jobject["SpecialStatsRandomRate.ATK"].Value<double>();
            SpecialStatsRandomRate.SP = jobject["SpecialStatsRandomRate.SP"].Value<double>();
            SpecialStatsRandomRate.RecoveryMP = jobject["SpecialStatsRandomRate.RecoveryMP"].Value<double>();
            SpecialStatsRandomRate.RecoveryHP = jobject["SpecialStatsRandomRate.RecoveryHP"].Value<double>();
            SpecialStatsRandomRate.RecoverySP = jobject["SpecialStatsRandomRate.RecoverySP"].Value<double>();
            SpecialStatsRandomRate.MoveSpeedRate = jobject["SpecialStatsRandomRate.MoveSpeedRate"].Value<double>();
            SpecialStatsRandomRate.ATKSpeedRate = jobject["SpecialStatsRandomRate.ATKSpeedRate"].Value<double>();
        }
        // Only legend grade and above store a legend selection and its rates.
        if (this.ItemType >= EQUIPITEMTYPE.레전드아이템)
        {
            this.LegendStatSelectList = JsonConvert.DeserializeObject<List<string>>(jobject["LegendStatSelectList"].Value<string>());

            LegendStatsRandomRate.STR = jobject["LegendStatsRandomRate.STR"].Value<double>();
            LegendStatsRandomRate.VIT = jobject["LegendStatsRandomRate.VIT"].Value<double>();
            LegendStatsRandomRate.DEX = jobject["LegendStatsRandomRate.DEX"].Value<double>();
            LegendStatsRandomRate.EVA = jobject["LegendStatsRandomRate.EVA"].Value<double>();
            LegendStatsRandomRate.ACC = jobject["LegendStatsRandomRate.ACC"].Value<double>();
            LegendStatsRandomRate.CriticalChance = jobject["LegendStatsRandomRate.CriticalChance"].Value<double>();
            LegendStatsRandomRate.CriticalDamage = jobject["LegendStatsRandomRate.CriticalDamage"].Value<double>();

            LegendStatsRandomRate.DEF = jobject["LegendStatsRandomRate.DEF"].Value<double>();
            LegendStatsRandomRate.MagicDEF = jobject["LegendStatsRandomRate.MagicDEF"].Value<double>();
            LegendStatsRandomRate.HP = jobject["LegendStatsRandomRate.HP"].Value<double>();
            LegendStatsRandomRate.MP = jobject["LegendStatsRandomRate.MP"].Value<double>();
            LegendStatsRandomRate.ATK = jobject["LegendStatsRandomRate.ATK"].Value<double>();
            LegendStatsRandomRate.SP = jobject["LegendStatsRandomRate.SP"].Value<double>();
            LegendStatsRandomRate.RecoveryMP = jobject["LegendStatsRandomRate.RecoveryMP"].Value<double>();
            LegendStatsRandomRate.RecoveryHP = jobject["LegendStatsRandomRate.RecoveryHP"].Value<double>();
            LegendStatsRandomRate.RecoverySP = jobject["LegendStatsRandomRate.RecoverySP"].Value<double>();
            LegendStatsRandomRate.DrainHPperHit = jobject["LegendStatsRandomRate.DrainHPperHit"].Value<double>();
            LegendStatsRandomRate.DrainMPperHit = jobject["LegendStatsRandomRate.DrainMPperHit"].Value<double>();
            LegendStatsRandomRate.DrainSPperHit = jobject["LegendStatsRandomRate.DrainSPperHit"].Value<double>();
            LegendStatsRandomRate.ATKSpeedRate = jobject["LegendStatsRandomRate.ATKSpeedRate"].Value<double>();
        }

        // 기본,스페셜,레전드 랜덤한 값을 적용시킨 옵션
        DanResult_BaseStat();
        DanResult_SpecialStat();
        DanResult_LegendStat();

        SetExtraLegendStat_Result();
        PrintAll(true);
    }
    /// <summary>
    /// Re-rolls only the base rates, still honoring BaseOptionFixed; special and legend stats are
    /// untouched.
    /// </summary>
    public void ChangeBaseStat()
    {
        SetRandomRate_BaseStats("all");
        DanResult_BaseStat();
    }

    /// <summary>
    /// With FixRand 0 in fixed mode, every base rate becomes 0, so base stats take no random
    /// penalty and reach their full value for the current Dan.
    /// </summary>
    public void ChangeBaseStatMax()
    {
        FixRand = 0f;
        SetRandomRate_BaseStats("all", true);
        DanResult_BaseStat();
    }

    /// <summary>
    /// Re-picks special and legend stat names and rolls new rates for them, then rebuilds those two
    /// results; base stats and the extra legend stat are not recomputed.
    /// </summary>
    public void ChangeSpecialStat()
    {
        SetRandomStatSelect_SpecialStats();
        SetRandomStatSelect_LegendStats();
        for (int i = 0; i < SpecialStatSelectList.Count; i++)
        {
            SetRandomRate_SpecialStats(SpecialStatSelectList[i]);
        }
        for (int i = 0; i < LegendStatSelectList.Count; i++)
        {
            SetRandomRate_LegendStats(LegendStatSelectList[i]);
        }
        DanResult_SpecialStat();
        DanResult_LegendStat();
    }

    /// <summary>
    /// Promotes the grade and picks one legend stat with a new rate; the special selection and its
    /// results are kept as they were.
    /// </summary>
    public void ChangeUniqueToLegend()
    {
        ItemType = EQUIPITEMTYPE.레전드아이템;

        SetRandomStatSelect_LegendStats();
        for (int i = 0; i < LegendStatSelectList.Count; i++)
        {
            SetRandomRate_LegendStats(LegendStatSelectList[i]);
        }
        DanResult_LegendStat();
    }

    /// <summary>
    /// Writes the same rate into every base field (unless fixed) and into each selected special and
    /// legend stat. Results are not rebuilt here; they change on the next call that runs the
    /// DanResult methods, such as DoUpgradeDan or DoReinforce.
    /// </summary>
    public void DoRandomFix(float rand)
    {
        FixRand = rand;
        SetRandomRate_BaseStats("all", true);
        for (int i = 0; i < SpecialStatSelectList.Count; i++)
        {
            SetRandomRate_SpecialStats(SpecialStatSelectList[i], true);
        }
        for (int i = 0; i < LegendStatSelectList.Count; i++)
        {
            SetRandomRate_LegendStats(LegendStatSelectList[i], true);
        }
    }

    /// <summary>
    /// Replaces Dan and rebuilds every result, keeping the existing selections and rates.
    /// </summary>
    public void DoUpgradeDan(int dan)
    {
        this.Dan = dan;

        DanResult_BaseStat();
        DanResult_SpecialStat();
        DanResult_LegendStat();
        SetExtraLegendStat_Result();
        PrintAll(true);
    }
    /// <summary>
    /// Replaces the reinforcement level and rebuilds every result; only the four reinforced base
    /// stats react to it.
    /// </summary>
    public void DoReinforce(int reinforce)
    {
        this.Reinforce = reinforce;

        DanResult_BaseStat();
        DanResult_SpecialStat();
        DanResult_LegendStat();
        SetExtraLegendStat_Result();
        PrintAll(true);
    }

    /// <summary>
    /// Picks distinct special stat names by grade: normal 0, advanced 1, rare 2, unique and legend
    /// 3; any other grade value gives 0. Chosen fields are removed from the candidate list, so no
    /// name repeats, and the loop stops early if there are fewer fields than the count.
    /// </summary>
    private void SetRandomStatSelect_SpecialStats()
    {
        int specialCount = 0;
        switch (ItemType)
        {
            case EQUIPITEMTYPE.일반아이템: specialCount = 0; break;
            case EQUIPITEMTYPE.고급아이템: specialCount = 1; break;
            case EQUIPITEMTYPE.레어아이템: specialCount = 2; break;
            case EQUIPITEMTYPE.유니크아이템: specialCount = 3; break;
            case EQUIPITEMTYPE.레전드아이템: specialCount = 3; break;
        }
        if (SpecialStatSelectList == null)
        {
            SpecialStatSelectList = new List<string>();
        }
        SpecialStatSelectList.Clear();
        if (specialCount > 0)
        {
            // Candidates are the fields of the special result type, so the names must also exist
            // on SpecialStatsRandomRate or the rate setter logs an error for them.
            Type t = this.SpecialStatsResult.GetType();
            var serializeVariables = t.GetFields().ToList();

            for (int i = 0; i < specialCount; i++)
            {
                if (serializeVariables.Count <= 0)
                {
                    break;
                }
                // Range with int bounds excludes the upper bound, so the index is always within
                // the candidate list.
                int randomNum = UnityEngine.Random.Range(0, serializeVariables.Count);
                string variable = serializeVariables[randomNum].Name;
                SpecialStatSelectList.Add(variable);
                serializeVariables.RemoveAt(randomNum);
            }
        }
    }

    /// <summary>
    /// Only the legend grade gets a legend stat, exactly one, picked the same way from the legend
    /// result type's fields.
    /// </summary>
    private void SetRandomStatSelect_LegendStats()
    {
        int legendCount = 0;
        switch (ItemType)
        {
            case EQUIPITEMTYPE.일반아이템: legendCount = 0; break;
            case EQUIPITEMTYPE.고급아이템: legendCount = 0; break;
            case EQUIPITEMTYPE.레어아이템: legendCount = 0; break;
            case EQUIPITEMTYPE.유니크아이템: legendCount = 0; break;
            case EQUIPITEMTYPE.레전드아이템: legendCount = 1; break;
        }
        if (LegendStatSelectList == null)
        {
            LegendStatSelectList = new List<string>();
        }
        LegendStatSelectList.Clear();
        if (legendCount > 0)
        {
            Type t = this.LegendStatsResult.GetType();
            var serializeVariables = t.GetFields().ToList();
            for (int i = 0; i < legendCount; i++)
            {
                if (serializeVariables.Count <= 0)
                {
                    break;
                }
                int randomNum = UnityEngine.Random.Range(0, serializeVariables.Count);
                string variable = serializeVariables[randomNum].Name;
                LegendStatSelectList.Add(variable);
                serializeVariables.RemoveAt(randomNum);
            }
        }
    }
    /// <summary>
    /// Parses UniqueOption only when it starts with "$"; the field name is the text between "$" and
    /// the last "@". Example: "$ATK@5" gives "ATK", and the value is LegendStat_UP_ATK's Minimum +
    /// (Dan / PerDan) * UpValue with integer division, so Minimum 10, PerDan 10, UpValue 2, Dan 37
    /// gives 10 + 3 * 2 = 16. No random rate is applied.
    /// </summary>
    public void SetExtraLegendStat_Result()
    {
        //ExtraLegendStatsResult 결과 아이템 초기화
        ExtraLegendStatsResult.Init();

        string uniqueOptionString = UniqueOption.UniqueOption;
        if (uniqueOptionString.IndexOf("$") == 0)
        {
            // The text after the last "@" must parse as a number, or double.Parse throws.
            double extraLegendStatUpValue = double.Parse(uniqueOptionString.Substring(uniqueOptionString.LastIndexOf("@") + 1));
            Type t = this.ExtraLegendStatsResult.GetType();
            string var = uniqueOptionString.Substring(1, uniqueOptionString.LastIndexOf("@") - 1);

            StaticItemStats itemStat = StaticItemStats.instance;
            // GetValue(null) reads static fields; the instance is used only to get the type, and a
            // missing name makes the dictionary lookup below throw.
            var variablesTypes = itemStat.GetType().GetFields().ToDictionary(x => x.Name, x => x.GetValue(null));
            string upFieldName = string.Format("LegendStat_UP_{0}", var);
            ObscuredDouble minimum = (variablesTypes[upFieldName] as ItemStatUpBase).Minimum;
            // Dan and PerDan are both cast to int before dividing, so the quotient is truncated; a
            // PerDan of 0 throws.
            minimum += (int)Dan / (int)((variablesTypes[upFieldName] as ItemStatUpBase).PerDan) * ((variablesTypes[upFieldName] as ItemStatUpBase).UpValue);

            t.GetField(var).SetValue(ExtraLegendStatsResult, minimum);
        }
    }

    /// <summary>
    /// Sets base rates in three modes: "all" rolls every field, "init" zeroes every field, and any
    /// other string is taken as one field name. A roll is -Range(0, 21), a whole number from 0 to
    /// -20, or FixRand in fixed mode.
    /// </summary>
    public void SetRandomRate_BaseStats(string variable, bool isRandomFix = false)
    {
        if (variable.CompareTo("all") == 0)
        {
            Type t = this.BaseStatsRandomRate.GetType();
            FieldInfo[] serializeVariables = t.GetFields();

            Type t2 = this.BaseOptionFixed.GetType();
            FieldInfo[] serializeVariables2 = t2.GetFields();

            for (int i = 0; i < serializeVariables.Length; i++)
            {
                double randomResult = 0d;
                if (isRandomFix)
                {
                    randomResult = FixRand;
                }
                else
                {
                    randomResult = -UnityEngine.Random.Range(0, 21);
                }

                // 고정 옵션 값
                if ((bool)(ObscuredBool)serializeVariables2[i].GetValue(this.BaseOptionFixed))
                {
                    randomResult = 0d;
                }
                serializeVariables[i].SetValue(this.BaseStatsRandomRate, (ObscuredDouble)randomResult);
            }
        }
        else if (variable.CompareTo("init") == 0)
        {
            Type t = this.BaseStatsRandomRate.GetType();
            FieldInfo[] serializeVariables = t.GetFields();

            for (int i = 0; i < serializeVariables.Length; i++)
            {
                double randomResult = 0;
                serializeVariables[i].SetValue(this.BaseStatsRandomRate, (ObscuredDouble)randomResult);
            }
        }
        else
        {
            // An unknown field name logs an error and returns before the three stats below are
            // reset.
            Type t = this.BaseStatsRandomRate.GetType();
            FieldInfo serializeVariable = t.GetField(variable);
            if (serializeVariable == null)
            {
                Debug.LogErrorFormat("변수[{0}]를 찾을수 없습니다.", variable);
                return;
            }

            double randomResult = 0;
            if (isRandomFix)
            {
                randomResult = FixRand;
            }
            else
            {
                randomResult = -UnityEngine.Random.Range(0, 21);
            }
            serializeVariable.SetValue(this.BaseStatsRandomRate, (ObscuredDouble)randomResult);
        }

        // These three are reset to 0 after every mode that reaches here, so they never keep a
        // penalty from a roll or from FixRand.
        this.BaseStatsRandomRate.WeaponATKSpeed = 0f;//변화안시키기로함
        this.BaseStatsRandomRate.StumblePower = 0f;//변화안시키기로함
        this.BaseStatsRandomRate.Weight = 0f;//변화안시키기로함
    }

    /// <summary>
    /// Same modes as the base setter, but with no fixed flags and no forced zeros; with Dan 0
    /// nothing is written.
    /// </summary>
    public void SetRandomRate_SpecialStats(string variable, bool isRandomFix = false)
    {
        if ((int)Dan == 0)
        {
            return;
        }
        if (variable.CompareTo("all") == 0)
        {
            Type t = this.SpecialStatsRandomRate.GetType();
            FieldInfo[] serializeVariables = t.GetFields();

            for (int i = 0; i < serializeVariables.Length; i++)
            {
                double randomResult = 0d;
                if (isRandomFix)
                {
                    randomResult = FixRand;
                }
                else
                {
                    randomResult = -UnityEngine.Random.Range(0, 21);
                }
                serializeVariables[i].SetValue(this.SpecialStatsRandomRate, (ObscuredDouble)randomResult);
            }
        }
        else if (variable.CompareTo("init") == 0)
        {
            Type t = this.SpecialStatsRandomRate.GetType();
            FieldInfo[] serializeVariables = t.GetFields();
            for (int i = 0; i < serializeVariables.Length; i++)
            {
                double randomResult = 0;
                serializeVariables[i].SetValue(this.SpecialStatsRandomRate, (ObscuredDouble)randomResult);
            }
        }
        else
        {
            Type t = this.SpecialStatsRandomRate.GetType();
            FieldInfo serializeVariable = t.GetField(variable);
            if (serializeVariable == null)
            {
                Debug.LogErrorFormat("변수[{0}]를 찾을수 없습니다.", variable);
                return;
            }

            double randomResult = 0;
            if (isRandomFix)
            {
                randomResult = FixRand;
            }
            else
            {
                randomResult = -UnityEngine.Random.Range(0, 21);
            }
            serializeVariable.SetValue(this.SpecialStatsRandomRate, (ObscuredDouble)randomResult);
        }
    }
    /// <summary>
    /// Legend counterpart of the special setter, with the same modes, roll range and Dan 0 early
    /// return.
    /// </summary>
    public void SetRandomRate_LegendStats(string variable, bool isRandomFix = false)
    {
        if ((int)Dan == 0)
        {
            return;
        }

        if (variable.CompareTo("all") == 0)
        {
            Type t = this.LegendStatsRandomRate.GetType();
            FieldInfo[] serializeVariables = t.GetFields();

            for (int i = 0; i < serializeVariables.Length; i++)
            {
                double randomResult = 0d;
                if (isRandomFix)
                {
                    randomResult = FixRand;
                }
                else
                {
                    randomResult = -UnityEngine.Random.Range(0, 21);
                }
                serializeVariables[i].SetValue(this.LegendStatsRandomRate, (ObscuredDouble)randomResult);
            }
        }
        else if (variable.CompareTo("init") == 0)
        {
            Type t = this.LegendStatsRandomRate.GetType();
            FieldInfo[] serializeVariables = t.GetFields();
            for (int i = 0; i < serializeVariables.Length; i++)
            {
                double randomResult = 0;
                serializeVariables[i].SetValue(this.LegendStatsRandomRate, (ObscuredDouble)randomResult);
            }
        }
        else
        {
            Type t = this.LegendStatsRandomRate.GetType();
            FieldInfo serializeVariable = t.GetField(variable);
            if (serializeVariable == null)
            {
                Debug.LogErrorFormat("변수[{0}]를 찾을수 없습니다.", variable);
                return;
            }

            double randomResult = 0;
            if (isRandomFix)
            {
                randomResult = FixRand;
            }
            else
            {
                randomResult = -UnityEngine.Random.Range(0, 21);
            }
            serializeVariable.SetValue(this.LegendStatsRandomRate, (ObscuredDouble)randomResult);
        }
    }

    /// <summary>
    /// Builds base results in four steps: a raw value from Dan and the slot's tuning entries,
    /// scaled by BaseOptions percent, reduced by the random rate, then raised 5% per reinforcement
    /// level. Example for a weapon: ATK Minimum 20, PerDan 10, UpValue 5, Dan 30 gives 35;
    /// BaseOptions.ATK 100 keeps 35; rate -10 gives 31.5; Reinforce 4 adds 6.3 for 37.8.
    /// </summary>
    private void DanResult_BaseStat()
    {
        // Cleared first, so stats the slot does not use end at their Init values.
        this.BaseStatsResult.Init();

        #region VARIABLE
        ObscuredDouble def_variable = 0d;
        ObscuredDouble magic_def_variable = 0d;
        ObscuredDouble atk_variable = 0d;
        ObscuredDouble stumble_power_variable = 0d;
        ObscuredDouble weight_variable = 0d;
        #endregion

        switch (ItemParts)
        {
            case EQUIPPARTS.투구:
                {
                    // Integer division makes the stat rise in steps: Dan 45, PerDan 10, UpValue 3
                    // gives 4 * 3 = 12.
                    ObscuredDouble variable = (int)Dan / (int)StaticItemStats.BaseStat_UP_투구_DEF.PerDan * StaticItemStats.BaseStat_UP_투구_DEF.UpValue;
                    def_variable += variable;
                    ObscuredDouble variable2 = (int)Dan / (int)StaticItemStats.BaseStat_UP_투구_MagicDEF.PerDan * StaticItemStats.BaseStat_UP_투구_MagicDEF.UpValue;
                    magic_def_variable += variable2;
                }
                break;
            case EQUIPPARTS.상의:
                {
                    ObscuredDouble variable = (int)Dan / (int)StaticItemStats.BaseStat_UP_상의_DEF.PerDan * StaticItemStats.BaseStat_UP_상의_DEF.UpValue;
                    def_variable += variable;
                }
                break;
            case EQUIPPARTS.하의:
                {
                    ObscuredDouble variable = (int)Dan / (int)StaticItemStats.BaseStat_UP_하의_DEF.PerDan * StaticItemStats.BaseStat_UP_하의_DEF.UpValue;
                    def_variable += variable;
                }
                break;
            case EQUIPPARTS.신발:
                {
                    ObscuredDouble variable = (int)Dan / (int)StaticItemStats.BaseStat_UP_신발_DEF.PerDan * StaticItemStats.BaseStat_UP_신발_DEF.UpValue;
                    def_variable += variable;
                }
                break;
            case EQUIPPARTS.장갑:
                {
                    ObscuredDouble variable = (int)Dan / (int)StaticItemStats.BaseStat_UP_장갑_DEF.PerDan * StaticItemStats.BaseStat_UP_장갑_DEF.UpValue;
                    def_variable += variable;
                }
                break;
            case EQUIPPARTS.팔찌:
                {
                    ObscuredDouble variable = (int)Dan / (int)StaticItemStats.BaseStat_UP_팔찌_MagicDEF.PerDan * StaticItemStats.BaseStat_UP_팔찌_MagicDEF.UpValue;
                    magic_def_variable += variable;
                }
                break;
            case EQUIPPARTS.아뮬렛:
                {
                    ObscuredDouble variable = (int)Dan / (int)StaticItemStats.BaseStat_UP_아뮬렛_MagicDEF.PerDan * StaticItemStats.BaseStat_UP_아뮬렛_MagicDEF.UpValue;
                    magic_def_variable += variable;
                }
                break;
            case EQUIPPARTS.무기:
                {
                    // Only weapons add a Minimum floor before the Dan step.
                    ObscuredDouble variable = StaticItemStats.BaseStat_UP_무기_ATK.Minimum;
                    variable += (int)Dan / (int)StaticItemStats.BaseStat_UP_무기_ATK.PerDan * StaticItemStats.BaseStat_UP_무기_ATK.UpValue;
                    atk_variable += variable;

                    ObscuredDouble variable2 = StaticItemStats.BaseStat_UP_무기_StumblePower.Minimum;
                    variable2 += (int)Dan / (int)StaticItemStats.BaseStat_UP_무기_StumblePower.PerDan * StaticItemStats.BaseStat_UP_무기_StumblePower.UpValue;
                    stumble_power_variable += variable2;

                    ObscuredDouble variable3 = StaticItemStats.BaseStat_UP_무기_Weight.Minimum;
                    // Weight counts from Dan - 1, so each step arrives one Dan later: with PerDan
                    // 10, Dan 10 gives 0 steps and Dan 11 gives 1.
                    variable3 += ((int)Dan -1) / (int)StaticItemStats.BaseStat_UP_무기_Weight.PerDan * StaticItemStats.BaseStat_UP_무기_Weight.UpValue;
                    weight_variable += variable3;
                }
                break;
            // Rings get no Dan-derived defensive or attack value, only the per-Dan and flat
            // entries below.
            case EQUIPPARTS.반지:
                break;
        }
        #region RESULT VARIABLES
        ObscuredDouble mpPerDan = 0;
        ObscuredDouble atkSpeedRate = 0;
        ObscuredDouble varMP = 0;
        ObscuredDouble varSP = 0;
        ObscuredDouble varHP = 0;
        #endregion

        // Rebuilt from zero so the bonus always matches the current Reinforce.
        BaseOptions_ReinforceResult.Init();

        // BaseOptions values are percentages, so 50 halves the Dan-derived value.
        atk_variable *= ((double)(BaseOptions.ATK) * 0.01d);
        def_variable *= ((double)(BaseOptions.DEF) * 0.01d);
        magic_def_variable *= ((double)(BaseOptions.MagicDEF) * 0.01d);
        stumble_power_variable *= ((double)(BaseOptions.StumblePower) * 0.01d);
        weight_variable *= ((double)(BaseOptions.Weight) * 0.01d);
        // MP scales linearly: BaseOptions.MPPerDan 2 at Dan 30 gives 60 before the rate.
        mpPerDan += (double)(BaseOptions.MPPerDan) * (int)Dan;//강단 * 기본수치
        atkSpeedRate += (double)(BaseOptions.ATKSpeedRate);
        varMP += (int)Dan * ((double)(BaseOptions.RecoveryMPPerDan_Rate) * 0.01d);//강단 * %
        varSP += (int)Dan * ((double)(BaseOptions.RecoverySPPerDan_Rate) * 0.01d);//강단 * %
        varHP += (int)Dan * ((double)(BaseOptions.RecoveryHPPerDan_Rate) * 0.01d);//강단 * %

        // The rate is a non-positive percent, so each value keeps 100 + rate percent of itself.
        atk_variable += atk_variable * ((double)(BaseStatsRandomRate.ATK) * 0.01d);
        def_variable += def_variable * ((double)(BaseStatsRandomRate.DEF) * 0.01d);
        magic_def_variable += magic_def_variable * ((double)(BaseStatsRandomRate.MagicDEF) * 0.01d);
        stumble_power_variable += stumble_power_variable * ((double)(BaseStatsRandomRate.StumblePower) * 0.01d);
        weight_variable += weight_variable * ((double)(BaseStatsRandomRate.Weight) * 0.01d);
        mpPerDan += mpPerDan * ((double)(BaseStatsRandomRate.MPPerDan) * 0.01d);
        atkSpeedRate += atkSpeedRate * ((double)(BaseStatsRandomRate.ATKSpeedRate) * 0.01d);
        varMP += varMP * ((double)(BaseStatsRandomRate.RecoveryMPPerDan_Rate) * 0.01d);
        varSP += varSP * ((double)(BaseStatsRandomRate.RecoverySPPerDan_Rate) * 0.01d);
        varHP += varHP * ((double)(BaseStatsRandomRate.RecoveryHPPerDan_Rate) * 0.01d);

        // Reinforcement applies only to ATK, DEF, MagicDEF and StumblePower; Weight, MP, speed and
        // recovery ignore it.
        BaseOptions_ReinforceResult.ATK = atk_variable * ((int)Reinforce * 0.05d);//value *(5%xN)
        BaseStatsResult.ATK = atk_variable + BaseOptions_ReinforceResult.ATK;
        BaseStatsResult.ATKSpeedRate = atkSpeedRate;

        BaseOptions_ReinforceResult.DEF = def_variable * ((int)Reinforce * 0.05d);//value *(5%xN)
        BaseStatsResult.DEF = def_variable + BaseOptions_ReinforceResult.DEF;

        BaseOptions_ReinforceResult.MagicDEF = magic_def_variable * ((int)Reinforce * 0.05d);//value *(5%xN)
        BaseStatsResult.MagicDEF = magic_def_variable + BaseOptions_ReinforceResult.MagicDEF;

        BaseStatsResult.MPPerDan = mpPerDan;

        BaseOptions_ReinforceResult.StumblePower = stumble_power_variable * ((int)Reinforce * 0.05d);//value *(5%xN)
        BaseStatsResult.StumblePower = stumble_power_variable + BaseOptions_ReinforceResult.StumblePower;

        // Weapon attack speed is copied from BaseOptions with no Dan, rate or reinforcement.
        BaseStatsResult.WeaponATKSpeed = BaseOptions.WeaponATKSpeed;
        BaseStatsResult.Weight = weight_variable;

        BaseStatsResult.RecoveryHPPerDan_Rate = varHP;
        BaseStatsResult.RecoverySPPerDan_Rate = varSP;
        BaseStatsResult.RecoveryMPPerDan_Rate = varMP;
    }

    /// <summary>
    /// Builds special results only for the selected names. With Dan 0 it returns before Init, so
    /// earlier results stay. Names with no SpecialStat_UP_ entry, and every unselected field, are
    /// left at their Init values.
    /// </summary>
    private void DanResult_SpecialStat()
    {
        if ((int)Dan == 0)
        {
            return;
        }
        Type t = this.SpecialStatsResult.GetType();
        this.SpecialStatsResult.Init();//결과 아이템 초기화

        StaticItemStats itemStat = StaticItemStats.instance;
        var variablesTypes = itemStat.GetType().GetFields().ToDictionary(x => x.Name, x => x.GetValue(null));
        // Snapshot of every rate field by name, so the loop can look up each selected stat's rate.
        var variablesValues = this.SpecialStatsRandomRate.GetType().GetFields().ToDictionary(x => x.Name, x => (ObscuredDouble)x.GetValue(this.SpecialStatsRandomRate));

        for (int i = 0; i < SpecialStatSelectList.Count; i++)
        {
            string upFieldName = string.Format("SpecialStat_UP_{0}", SpecialStatSelectList[i]);
            string selectField = SpecialStatSelectList[i];
            if (variablesTypes.ContainsKey(upFieldName))
            {
                //전체 옵션 상승폭 =  [최저값] + (Dan / [증가기준단]) * [증가폭]) + ( ([최저값] + (Dan / [증가기준단]) * [증가폭]) * D.T.T / 100)
                ObscuredDouble minimum = (variablesTypes[upFieldName] as ItemStatUpBase).Minimum;
                minimum += (int)Dan / (int)((variablesTypes[upFieldName] as ItemStatUpBase).PerDan) * ((variablesTypes[upFieldName] as ItemStatUpBase).UpValue);
                // Applies the rate to the Dan value: 16 with rate -20 becomes 16 - 3.2 = 12.8.
                minimum += minimum * (variablesValues[selectField] * 0.01d);
                t.GetField(SpecialStatSelectList[i]).SetValue(SpecialStatsResult, minimum);
            }
        }
    }
    /// <summary>
    /// Legend counterpart of DanResult_SpecialStat using LegendStat_UP_ entries;
    /// ExtraLegendStatsResult is not touched here.
    /// </summary>
    private void DanResult_LegendStat()
    {
        if ((int)Dan == 0)
        {
            return;
        }
        Type t = this.LegendStatsResult.GetType();
        this.LegendStatsResult.Init();//결과 아이템 초기화

        StaticItemStats itemStat = StaticItemStats.instance;
        var variablesTypes = itemStat.GetType().GetFields().ToDictionary(x => x.Name, x => x.GetValue(null));
        var variablesValues = this.LegendStatsRandomRate.GetType().GetFields().ToDictionary(x => x.Name, x => (ObscuredDouble)x.GetValue(this.LegendStatsRandomRate));

        for (int i = 0; i < LegendStatSelectList.Count; i++)
        {
            string upFieldName = string.Format("LegendStat_UP_{0}", LegendStatSelectList[i]);
            string selectField = LegendStatSelectList[i];
            if (variablesTypes.ContainsKey(upFieldName))
            {
                //전체 옵션 상승폭 =  [최저값] + (Dan / [증가기준단]) * [증가폭]) + ( ([최저값] + (Dan / [증가기준단]) * [증가폭]) * D.T.T / 100)
                ObscuredDouble minimum = (variablesTypes[upFieldName] as ItemStatUpBase).Minimum;
                minimum += (int)Dan / (int)((variablesTypes[upFieldName] as ItemStatUpBase).PerDan) * ((variablesTypes[upFieldName] as ItemStatUpBase).UpValue);
                minimum += minimum * (variablesValues[selectField] * 0.01d);
                t.GetField(LegendStatSelectList[i]).SetValue(LegendStatsResult, minimum);
            }
        }
    }

    /// <summary>
    /// Empty here; the load, Dan upgrade and reinforce paths call it after rebuilding results.
    /// </summary>
    public override void PrintAll(bool isAvailableValueOnly = false)
    {
    }

}
