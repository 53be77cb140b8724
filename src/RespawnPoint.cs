/*
 * On Start, spawns at most one monster at this point, chosen from mMonsterSpawnList by a single
 * roll from 0 to 99 compared in order against mMonsterSpawnChance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
public class RespawnPoint: MonoBehaviour
{
    public List<MonsterInfo> mMonsterSpawnList;

    public List<int> mMonsterSpawnChance;


    void Awake()
    {
 
    }

    void Start()
    {
        if (mMonsterSpawnList.Count > 0)
        {
            int spawnIndex = 0;
            int curChance = Random.Range(0, 100);
            // If the first entry is a type-1 boss that the save does not mark as dead, its
            // threshold is set to 100 so that any roll selects it; this writes into the list
            // itself.
            if (mMonsterSpawnList[0].MonsterType == MONSTERBASETYPE.보스 && mMonsterSpawnList[0].GetComponent<BossHPBarBehaviour>().Type == 1 
                && !SaveDataManager.instance.GetBossAlreadyDie(mMonsterSpawnList[0].MonsterGUID))
            {
                mMonsterSpawnChance[0] = 100;
            }
            for (int i = 0; i < mMonsterSpawnChance.Count; i++)
            {
                // Thresholds are cumulative cutoffs checked in order: with 30 and 80, a roll of 50
                // skips the first and picks the second, and a roll of 90 spawns nothing.
                if (curChance < mMonsterSpawnChance[i])
                {//보스인데 입장이 풀리지 않을 때
                    // A boss that fails the GetBossGenTime check is skipped, and the scan goes on
                    // to the next entry with the same roll instead of stopping.
                    if (mMonsterSpawnList[i].MonsterType == MONSTERBASETYPE.보스 && !SaveDataManager.instance.GetBossGenTime(mMonsterSpawnList[i].MonsterGUID))
                    {
                        continue;
                    }
                    else
                    {
                        spawnIndex = i;
                        ObjectManager.instance.AddMonster(mMonsterSpawnList[spawnIndex], transform.position);
                        // Spawning a monster whose name contains this substring also records a
                        // story-book entry in the save data.
                        if (mMonsterSpawnList[spawnIndex].MonsterName.IndexOf("고블린") != -1)
                            SaveDataManager.instance.SetStoryBook("고블린 첫 조우");
                    }
                    break;
                }
            }
        }
    }

    void Update()
    {

    }
}
