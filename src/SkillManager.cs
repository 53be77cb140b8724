/*
 * Keeps per-skill state keyed by skill name (stored levels, skill info, cooldowns, in-use flags,
 * passive actions) plus a set of passive buff totals that are rebuilt on every SkillBuffUpdate.
 * LoadSkill must run first: it creates and fills the dictionaries from the SkillBase prefabs under
 * Resources "Skills/" and reads each stored level from SaveDataManager, and the other methods
 * index these dictionaries by name. GetSkillLevel adds equipment legend-option bonuses on top of
 * the stored level, while AddSkillLevel and ResetSkillLevelList change the stored level and write
 * it back through SaveDataManager. SkillBuffUpdate zeroes the buff totals, adds slot-based
 * passives, ticks cooldowns and then runs the registered passive actions; Lastwarrior,
 * Greatsacrifice and Chainofjustice cut cooldowns only when that name is a key of SkillSlots.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillManager {
	/// <summary>
	/// Remaining cooldown in seconds per skill, 0 after LoadSkill; UpdateCoolTime and Lastwarrior
	/// lower it and clamp it at 0.
	/// </summary>
	public Dictionary<string, float> SkillCoolTime;
	/// <summary>
	/// Filled with 999 for every loaded skill by LoadSkill.
	/// </summary>
	public Dictionary<string, float> SkillMaxCoolTime;
	/// <summary>
	/// Starts false for every loaded skill.
	/// </summary>
	public Dictionary<string, bool> isSkillUsing;
	public Dictionary<string, System.Action> SkillExternalAction;
	/// <summary>
	/// Actions run on every SkillBuffUpdate after the buff totals are zeroed, so each one can add
	/// its share to the totals again.
	/// </summary>
	public Dictionary<string, System.Action> ActPassiveList;
	/// <summary>
	/// Holds the SkillBase registered under the same key as ActPassiveList; AddActPassiveList and
	/// RemoveActPassiveList keep the two in step.
	/// </summary>
	public Dictionary<string, SkillBase> ActPassiveList_Icon;

	//////////////////////////////////////////////////////////////////////////
	// 패시브 스킬 효과
	public ObscuredDouble SkillBuffEVA_Rate;     // 회피율
	public ObscuredDouble SkillBuffDEF_Rate;     // 방어력
	public ObscuredDouble SkillBuffMagicDEF_Rate;     // 마법방어력
	public ObscuredDouble SkillBuffCriticalChance;     // 치명타확률
	public ObscuredDouble SkillBuffCriticalDamage;     // 치명타데미지
	public ObscuredDouble SkillBuffACC_Rate;     // 명중
	public ObscuredDouble SkillBuffVIT;     // 체력증가
	public ObscuredDouble SkillBuffMoveSpeedRate;     // 이동속도
	public ObscuredDouble SkillBuffRecoveryMP;     // MP 회복
	public ObscuredDouble SkillBuffRecoverySP;     // SP 회복
	public ObscuredDouble SkillBuffRecoverySP_Rate;     // SP 재생
	public ObscuredDouble SkillBuffMP;     // MP 증가
	public ObscuredDouble SkillBuffMP_Rate;     // MP 증가
	public ObscuredDouble SkillBuffSP_Rate;     // SP 증가
	public ObscuredDouble SkillBuffATKSpeed;    // 공격속도
	public ObscuredDouble SkillBuffATK_Rate;		// 공격력
	public ObscuredDouble SkillBuffSTR;				// 힘
	public ObscuredDouble SkillBuffDEX;				// 민첩
	public ObscuredDouble SkillBuffReduceUseMP_Rate;		// MP사용량감소
	public ObscuredDouble SkillBuffReduceUseSP_Rate;		// SP사용량감소
	//////////////////////////////////////////////////////////////////////////

	public ObscuredInt SkillPoint;
	/// <summary>
	/// Set to 5 on every LoadSkill call.
	/// </summary>
	public ObscuredInt SkillSlot;

	/// <summary>
	/// Base levels as loaded or saved, without any legend-option bonus; read them through
	/// GetSkillLevel, or with isOriginLevel true to skip the bonuses.
	/// </summary>
	private Dictionary<string, ObscuredInt> SkillLevelList;
	public Dictionary<string, SkillInfo> SkillInfoList;
	/// <summary>
	/// Only the presence of a name as a key is checked here; ExtraPassive and the cooldown methods
	/// below act only for names found in it.
	/// </summary>
	public Dictionary<string, ObscuredInt> SkillSlots;

	public void ResetSkillLevelList() {
		// The keys are copied first because writing through the indexer while enumerating Keys
		// would throw InvalidOperationException.
		var Keys = new List<string>(SkillLevelList.Keys);
		for (int i = 0; i < Keys.Count; ++i) {
			SkillLevelList[Keys[i]] = 0;
			// Only the name is passed to SaveDataManager, after the level has already been set to
			// 0 here.
			SaveDataManager.instance.SetSkillLevel(Keys[i]);
		}
	}

	/// <summary>
	/// Clears and refills the lookup tables, so calling it again drops levels, info, slots, passive
	/// actions and cooldowns set since the last load; ActPassiveList_Icon and SkillExternalAction
	/// are created when null but keep their entries.
	/// </summary>
	public void LoadSkill() {
		SkillSlot = 5;
		if (SkillLevelList == null)
			SkillLevelList = new Dictionary<string, ObscuredInt>();

		if (SkillInfoList == null)
			SkillInfoList = new Dictionary<string, SkillInfo>();

		if (SkillSlots == null)
			SkillSlots = new Dictionary<string, ObscuredInt>();

		if (ActPassiveList == null)
			ActPassiveList = new Dictionary<string, System.Action>();

		if (ActPassiveList_Icon == null) {
			ActPassiveList_Icon = new Dictionary<string, SkillBase>();
		}
		if (isSkillUsing == null)
			isSkillUsing = new Dictionary<string, bool>();

		if (SkillCoolTime == null)
			SkillCoolTime = new Dictionary<string, float>();
		if (SkillMaxCoolTime == null)
			SkillMaxCoolTime = new Dictionary<string, float>();
		if (SkillExternalAction == null)
			SkillExternalAction = new Dictionary<string, System.Action>();

		SkillLevelList.Clear();
		SkillInfoList.Clear();
		SkillSlots.Clear();
		ActPassiveList.Clear();

		SkillCoolTime.Clear();
		SkillMaxCoolTime.Clear();
		isSkillUsing.Clear();

		SkillBase[] PrefabSkill = Resources.LoadAll<SkillBase>("Skills/");
		for (int i = 0; i < PrefabSkill.Length; ++i) {
			// Extension skills get no entries at all, so GetSkillLevel or a cooldown lookup on
			// their names throws KeyNotFoundException.
			if (PrefabSkill[i].isExtentionSkill)
				continue;
			// Add throws ArgumentException if two prefabs share a SkillName.
			SkillLevelList.Add(PrefabSkill[i].mSkillInfo.SkillName, SaveDataManager.instance.GetSkillLevel(PrefabSkill[i].mSkillInfo.SkillName));
			SkillInfoList.Add(PrefabSkill[i].mSkillInfo.SkillName, PrefabSkill[i].mSkillInfo);

			isSkillUsing.Add(PrefabSkill[i].mSkillInfo.SkillName, false);
			SkillCoolTime.Add(PrefabSkill[i].mSkillInfo.SkillName, 0.0f);
			SkillMaxCoolTime.Add(PrefabSkill[i].mSkillInfo.SkillName, 999.0f);
		}
	}

	/// <summary>
	/// Bonuses apply only when the stored level is above 0, so a skill that was never learned still
	/// reports 0. They stack: Lastwarrior at stored level 2 with the matching shoe, weapon and
	/// engraving-stone options gives 2 + 2 + 3 + 1 = 8, plus any category ring bonus that matches
	/// its category. The skillName must exist in SkillLevelList, and in SkillInfoList for the
	/// category checks.
	/// </summary>
	public int GetSkillLevel(string skillName, bool isOriginLevel = false) {
		int Level = SkillLevelList[skillName];

		if (isOriginLevel)
			return Level;

		if (Level > 0) {
			// These four ring options raise every skill of one category: +2 for three categories
			// and +3 for the last.
			if (LegendOptionManager.instance.isLegendOption("#마법사의 반지") && SkillInfoList[skillName].Category == SKILLCATEGORY.비전)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#긍지의 반지") && SkillInfoList[skillName].Category == SKILLCATEGORY.긍지)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#영웅의 반지") && SkillInfoList[skillName].Category == SKILLCATEGORY.영웅)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#광전사의 반지") && SkillInfoList[skillName].Category == SKILLCATEGORY.전투)
				Level += 3;

			/////////////////////////////
			/// 팔찌
			if (LegendOptionManager.instance.isLegendOption("#팔찌 - 척후병의 팔찌") && skillName.CompareTo("Endurance") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#팔찌 - 게르마늄 팔찌") && skillName.CompareTo("Vitality") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#팔찌 - 추적자의 팔찌") && skillName.CompareTo("Persistent") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#팔찌 - 회심의일격") && skillName.CompareTo("Confidencestrike") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#팔찌 - 기회주의자") && skillName.CompareTo("Weaknesswatch") == 0)
				Level += 2;

			/////////////////////////////
			/// 아뮬렛
			if (LegendOptionManager.instance.isLegendOption("#아뮬렛 - 속임수") && skillName.CompareTo("Visionresistance") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#아뮬렛 - 인내심") && skillName.CompareTo("Rockskin") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#아뮬렛 - 본능") && skillName.CompareTo("Improvisation") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#아뮬렛 - 돌격대장의 징표") && skillName.CompareTo("Rushattack") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#아뮬렛 - 돌격대의 징표") && skillName.CompareTo("Rush") == 0)
				Level += 2;

			/////////////////////////////
			/// 신발
			if (LegendOptionManager.instance.isLegendOption("#판금 갑옷 신발 - 기교") && skillName.CompareTo("Greatsacrifice") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#사슬 갑옷 신발 - 기교") && skillName.CompareTo("Lastwarrior") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#가죽 갑옷 신발 - 기교") && skillName.CompareTo("Extinctionexplosion") == 0)
				Level += 2;
			/////////////////////////////
			/// 장갑
			if (LegendOptionManager.instance.isLegendOption("#판금 갑옷 장갑 - 기교") && skillName.CompareTo("Guardian") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#사슬 갑옷 장갑 - 기교") && skillName.CompareTo("Danceofdeath") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#가죽 갑옷 장갑 - 기교") && skillName.CompareTo("Visionmissile") == 0)
				Level += 2;
			/////////////////////////////
			/// 투구
			if (LegendOptionManager.instance.isLegendOption("#판금 갑옷 투구 - 기교") && skillName.CompareTo("Chainofjustice") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#사슬 갑옷 투구 - 기교") && skillName.CompareTo("Roarofberserker") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#가죽 갑옷 투구 - 기교") && skillName.CompareTo("Explosivevisionmissile") == 0)
				Level += 2;

			/////////////////////////////
			/// 각반
			if (LegendOptionManager.instance.isLegendOption("#판금 갑옷 하의 - 기교") && skillName.CompareTo("Cleansingzone") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#사슬 갑옷 하의 - 기교") && skillName.CompareTo("Assaultpoise") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#가죽 갑옷 하의 - 기교") && skillName.CompareTo("Visualizationofvision") == 0)
				Level += 2;

			/////////////////////////////
			/// 갑옷
			if (LegendOptionManager.instance.isLegendOption("#판금 갑옷 상의 - 기교") && skillName.CompareTo("Areaofprotection") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#사슬 갑옷 상의 - 기교") && skillName.CompareTo("Cryofdetermination") == 0)
				Level += 2;
			if (LegendOptionManager.instance.isLegendOption("#가죽 갑옷 상의 - 기교") && skillName.CompareTo("Visionheavyrain") == 0)
				Level += 2;

			/////////////////////
			/// 무기
			// 츠바이한더 : 라스트워리어 +3
			if (LegendOptionManager.instance.isLegendOption("#츠바이한더 - 올드 어쏘러티") && skillName.CompareTo("Lastwarrior") == 0)
				Level += 3;
			// 바스타드 소드 : 보호 +5
			if (LegendOptionManager.instance.isLegendOption("#바스타드 소드 - 팔라딘") && skillName.CompareTo("Areaofprotection") == 0)
				Level += 5;
			// 레이피어 : 비전탄 +3
			if (LegendOptionManager.instance.isLegendOption("#레이피어 - 스타카토") && skillName.CompareTo("Visionmissile") == 0)
				Level += 3;
			// 팔치온 : 비전 형상화 +2
			if (LegendOptionManager.instance.isLegendOption("#팔치온 - 바사비 샤크티") && skillName.CompareTo("Visualizationofvision") == 0)
				Level += 2;

			/// 각인의 돌
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 보호의 영역") && skillName.CompareTo("Areaofprotection") == 0)
				Level += 1;
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 정화지대") && skillName.CompareTo("Cleansingzone") == 0)
				Level += 1;
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 정의의 사슬") && skillName.CompareTo("Chainofjustice") == 0)
				Level += 1;
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 수호자 ") && skillName.CompareTo("Guardian") == 0)
				Level += 1;
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 위대한희생") && skillName.CompareTo("Greatsacrifice") == 0)
				Level += 1;
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 결의의 함성") && skillName.CompareTo("Cryofdetermination") == 0)
				Level += 1;
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 돌격태세") && skillName.CompareTo("Assaultpoise") == 0)
				Level += 1;
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 광전사의 포효") && skillName.CompareTo("Roarofberserker") == 0)
				Level += 1;
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 죽음의 무도") && skillName.CompareTo("Danceofdeath") == 0)
				Level += 1;
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 최후의전사") && skillName.CompareTo("Lastwarrior") == 0)
				Level += 1;
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 비전탄") && skillName.CompareTo("Visionmissile") == 0)
				Level += 1;
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 비전 형상화") && skillName.CompareTo("Visualizationofvision") == 0)
				Level += 1;
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 폭발 비전탄") && skillName.CompareTo("Explosivevisionmissile") == 0)
				Level += 1;
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 비전 폭우") && skillName.CompareTo("Visionheavyrain") == 0)
				Level += 1;
			if (LegendOptionManager.instance.isLegendOption("#각인의 돌 - 초토화 폭발") && skillName.CompareTo("Extinctionexplosion") == 0)
				Level += 1;
		}
		return Level;
	}

	/// <summary>
	/// The skill must already be loaded, otherwise the indexer throws; add is used as given, with
	/// no range check, and the new value is saved at once.
	/// </summary>
	public void AddSkillLevel(string skillName, int add = 1) {
		SkillLevelList[skillName] += add;
		SaveDataManager.instance.SetSkillLevel(skillName);
	}

	/// <summary>
	/// Totals are zeroed first so that ExtraPassive and the passive actions rebuild them from
	/// scratch; without the reset they would grow on every call. Because the cooldowns here drop by
	/// one Time.deltaTime per call, they only run down while this method is called, and calling it
	/// more than once per frame would drain them faster.
	/// </summary>
	public void SkillBuffUpdate() {
		SkillBuffEVA_Rate = 0.0d;
		SkillBuffDEF_Rate = 0.0d;
		SkillBuffMagicDEF_Rate = 0.0d;
		SkillBuffCriticalChance = 0.0d;
		SkillBuffCriticalDamage = 0.0d;
		SkillBuffACC_Rate = 0.0d;
		SkillBuffVIT = 0.0d;
		SkillBuffMoveSpeedRate = 0.0d;
		SkillBuffRecoveryMP = 0.0d;
		SkillBuffRecoverySP = 0.0d;
		SkillBuffRecoverySP_Rate = 0.0d;
		SkillBuffMP = 0.0d;
		SkillBuffMP_Rate = 0.0d;
		SkillBuffSP_Rate = 0.0d;
		SkillBuffATKSpeed = 0.0d;
		SkillBuffATK_Rate = 0.0d;
		SkillBuffSTR = 0.0d;
		SkillBuffDEX = 0.0d;
		SkillBuffReduceUseMP_Rate = 0.0d;
		SkillBuffReduceUseSP_Rate = 0.0d;

		ExtraPassive();
		UpdateCoolTime();
		// 정액 특수 스킬의 경우는 Action 에 들어있다.
		foreach (var Key in ActPassiveList.Keys) {
			ActPassiveList[Key].Invoke();
		}
	}

	private void UpdateCoolTime() {
		// The keys are copied for the same reason as in ResetSkillLevelList: the loop writes
		// values back into the dictionary.
		var Keys = new List<string>(SkillCoolTime.Keys);
		foreach (var Key in Keys) {
			SkillCoolTime[Key] -= Time.deltaTime;
			// Clamp at zero, e.g. 0.3 s left with a deltaTime of 0.5 gives 0, not -0.2.
			if (SkillCoolTime[Key] < 0.0f) {
				SkillCoolTime[Key] = 0.0f;
			}
		}
	}

	public void AddActPassiveList(SkillBase skill, System.Action action) {
		// A second registration for the same name first calls SkillDestroy on the earlier skill;
		// the Add calls below throw ArgumentException if the name is still present after that.
		if (ActPassiveList.ContainsKey(skill.mSkillInfo.SkillName)) {
			ActPassiveList_Icon[skill.mSkillInfo.SkillName].SkillDestroy();
		}
		ActPassiveList.Add(skill.mSkillInfo.SkillName, action);
		ActPassiveList_Icon.Add(skill.mSkillInfo.SkillName, skill);
		MainSystem.instance.AddActPassiveIcon(skill);
	}

	/// <summary>
	/// The icon entry is removed only when an action entry existed for the name.
	/// </summary>
	public void RemoveActPassiveList(SkillBase skill) {
		if (ActPassiveList.ContainsKey(skill.mSkillInfo.SkillName)) {
			ActPassiveList.Remove(skill.mSkillInfo.SkillName);
			if (ActPassiveList_Icon.ContainsKey(skill.mSkillInfo.SkillName)) {
				ActPassiveList_Icon[skill.mSkillInfo.SkillName].RemoveBuffIcon();
				ActPassiveList_Icon.Remove(skill.mSkillInfo.SkillName);
			}
		}
	}

	/// <summary>
	/// Uses the stored base level, not GetSkillLevel, so legend-option bonuses do not change these
	/// numbers. At Lastwarrior level 3: STR +0.26, DEX +7, attack speed +20, critical chance +14
	/// and SP-use reduction +28; Visualizationofvision at level 3 gives MP +30, MP-use reduction +6
	/// and MP recovery +1.5.
	/// </summary>
	private void ExtraPassive() {
		////////////////////////////////////////
		/// 라스트 워리어
		if (SkillSlots.ContainsKey("Lastwarrior")) {
			SkillBuffSTR += (0.2 + ((int)SkillLevelList["Lastwarrior"] - 1) * 0.03);
			SkillBuffDEX += (5 + ((int)SkillLevelList["Lastwarrior"] - 1));
			SkillBuffATKSpeed += (10 + ((int)SkillLevelList["Lastwarrior"] - 1) * 5);
			SkillBuffCriticalChance += (10 + ((int)SkillLevelList["Lastwarrior"] - 1) * 2);
			SkillBuffReduceUseSP_Rate += (20 + ((int)SkillLevelList["Lastwarrior"] - 1) * 4);
		}

		////////////////////////////////////////
		/// 비전 형상화
		if (SkillSlots.ContainsKey("Visualizationofvision")) {
			SkillBuffMP += (10 + ((int)SkillLevelList["Visualizationofvision"] - 1) * 10);
			SkillBuffReduceUseMP_Rate += (2 + ((int)SkillLevelList["Visualizationofvision"] - 1) * 2);
			SkillBuffRecoveryMP += (0.5 + ((int)SkillLevelList["Visualizationofvision"] - 1) * 0.5);
		}
	}

	/// <summary>
	/// Takes 0.5 s off every skill's cooldown, clamped at 0 like UpdateCoolTime.
	/// </summary>
	public void Lastwarrior() {
		if (SkillSlots.ContainsKey("Lastwarrior")) {
			var Keys = new List<string>(SkillCoolTime.Keys);
			foreach (var Key in Keys) {
				SkillCoolTime[Key] -= 0.5f;
				if (SkillCoolTime[Key] < 0.0f) {
					SkillCoolTime[Key] = 0.0f;
				}
			}
		}
	}

	public void Greatsacrifice() {
		if (SkillSlots.ContainsKey("Greatsacrifice")) {
			// No clamp here, so the value can drop below 0 until the next UpdateCoolTime sets it
			// back to 0.
			SkillCoolTime["Greatsacrifice"] -= 3.0f;
		}
	}

	public void Chainofjustice() {
		if (SkillSlots.ContainsKey("Chainofjustice")) {
			// Same handling as Greatsacrifice, with 7 s taken off its own cooldown only.
			SkillCoolTime["Chainofjustice"] -= 7.0f;
		}
	}

	/// <summary>
	/// Zeroes every remaining cooldown; SkillMaxCoolTime is left unchanged.
	/// </summary>
	public void Test_ReduceAllCoolTime() {
		var Keys = new List<string>(SkillCoolTime.Keys);
		foreach (var Key in Keys) {
			SkillCoolTime[Key] = 0.0f;
		}
	}
}
