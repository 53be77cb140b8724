/*
 * Indexes every MonsterInfo asset found under the MonsterPrefab resources folder, both by GUID and
 * by level, and serves lookups and random picks from those indexes. Awake creates the empty
 * dictionaries and Start fills them, so lookups made before Start runs find nothing.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Torus;
using UnityEngine;

public class MonsterDataManager : MonoBehaviour
{
	public static MonsterDataManager instance = null;

	public Dictionary<ObscuredString, MonsterInfo> mMonsterInfoDic;
	public Dictionary<ObscuredInt, List<MonsterInfo>> mMonsterLevelInfoDic;

	void Awake()
	{
		instance = this;
		mMonsterInfoDic = new Dictionary<ObscuredString, MonsterInfo>();
		mMonsterLevelInfoDic = new Dictionary<ObscuredInt, List<MonsterInfo>>();
	}
	void Start()
	{
		//Monster들 받기.
		var stateArr = Resources.LoadAll<MonsterInfo>("MonsterPrefab");
		for (int i = 0; i < stateArr.Length; i++)
		{
			// GUIDs must be unique, because Dictionary.Add throws on a duplicate key.
			mMonsterInfoDic.Add(stateArr[i].MonsterGUID, stateArr[i]);
			if(!mMonsterLevelInfoDic.ContainsKey(stateArr[i].Level))
			{
				mMonsterLevelInfoDic.Add(stateArr[i].Level, new List<MonsterInfo>());
			}
			mMonsterLevelInfoDic[stateArr[i].Level].Add(stateArr[i]);
		}
	}
	void Update()
	{

	}

	public MonsterInfo GetMonsterInfo(string GUID)
	{
		// An unknown GUID returns null.
		return mMonsterInfoDic.ContainsKey(GUID) ? mMonsterInfoDic[GUID] : null;
	}

	public MonsterInfo GetMonsterRandom(int level)
	{
		// The level must have an entry, or the indexer throws. Random.Range with int bounds
		// excludes count, so every index it returns is valid.
		int count = mMonsterLevelInfoDic[level].Count;

		return mMonsterLevelInfoDic[level][Random.Range(0, count)];
	}

	public MonsterInfo GetMonsterRandomRange(int level, bool isBoss = false)
	{
		List<MonsterInfo> tList = new List<MonsterInfo>();

		// The search window runs from level-2 to level+2, with the lower bound clamped to 1; for
		// example, level 2 searches levels 1 to 4. With isBoss set, only bosses are collected;
		// otherwise only non-bosses are.
		int minus = level - 2;
		if (minus < 1) minus = 1;
		for (int i = minus; i <= level + 2; i++)
		{
			if (mMonsterLevelInfoDic.ContainsKey(i))
			{
				for (int j = 0; j < mMonsterLevelInfoDic[i].Count; j++)
				{
					if (isBoss == false)
					{
						if (mMonsterLevelInfoDic[i][j].MonsterType == MONSTERBASETYPE.보스)
						{
							continue;
						}
						else
						{
							tList.Add(mMonsterLevelInfoDic[i][j]);
						}
					}
					else
					{
						if (mMonsterLevelInfoDic[i][j].MonsterType == MONSTERBASETYPE.보스)
						{
							tList.Add(mMonsterLevelInfoDic[i][j]);
						}
					}
				}
			}
		}

		if (tList.Count == 0 )
		{
			// The fallback walks down from the window's lower bound to 0 and takes only the first
			// matching monster from each level. Each lower level therefore contributes at most one
			// candidate.
			for (int i = minus; i >= 0; i--)
			{
				if (mMonsterLevelInfoDic.ContainsKey(i))
				{
					for (int j = 0; j < mMonsterLevelInfoDic[i].Count; j++)
					{
						if (isBoss == false)
						{
							if (mMonsterLevelInfoDic[i][j].MonsterType == MONSTERBASETYPE.보스)
							{
								continue;
							}
							else
							{
								tList.Add(mMonsterLevelInfoDic[i][j]);
								break;
							}
						}
						else
						{
							if (mMonsterLevelInfoDic[i][j].MonsterType == MONSTERBASETYPE.보스)
							{
								tList.Add(mMonsterLevelInfoDic[i][j]);
								break;
							}
						}
					}
				}
			}
		}
		return tList[Random.Range(0, tList.Count)];
	}
}
