/*
 * Spawns a barrage of 40 missiles around a target. Init must run first: it places the spawner on
 * the target, fixes the spawn height at 7.2 units above the target's y at that moment, and stores
 * the damage values. Start then runs MissileMake, which follows the target's current x and drops
 * each missile within 8 units to either side. It waits 0.1 to 0.2 seconds between missiles, about
 * 4 to 8 seconds in all, and destroys the spawner after the last one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySkill_해왕신넵투누스 : MonoBehaviour
{
    public EnemySkill_해왕신넵투누스_Missile MissilePrefab;
    private int count;
    private float Ypos;

    private MonsterMoveColliderChecker mChecker;
    private float mAtk;
    private float mLevel;
    private Transform mTransform;

    private void Start()
    {
        count = 0;
        StartCoroutine(MissileMake());
    }

    public void Init(Transform pos, float level, float atk, MonsterMoveColliderChecker checker)
    {
        transform.position = pos.position;
        Ypos = pos.position.y + 7.2f;
        mChecker = checker;
        mAtk = atk;
        mLevel = level;
        mTransform = pos;
    }

    private void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
            return;
    }

    IEnumerator MissileMake()
    {
        while (count < 40)
        {
            // While the game is paused, nothing spawns and count does not advance; the loop checks
            // again every 0.05 seconds.
            if (MainSystem.instance.GamePaused)
            {
                yield return new WaitForSeconds(0.05f);
                continue;
            }
            transform.position = mTransform.position;
            EnemySkill_해왕신넵투누스_Missile obj = Instantiate(MissilePrefab);
			ObjectManager.instance.AddOtherObjects( obj.transform );
            obj.transform.position = new Vector3(transform.position.x + Random.Range(-8.0f, 8.0f), Ypos, 0);
            obj.Init(mLevel, mAtk, mChecker);
            obj.gameObject.SetActive(true);
            count++;
            yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
        }
        DestroyObject(gameObject);
    }
}
