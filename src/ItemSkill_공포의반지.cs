/*
 * Screen-wide ring skill placed at the camera: it shakes the camera and keeps its collider on for
 * about 0.07 seconds to hit monsters on layer 10 with twice TotalATK. For 2.5 seconds after that
 * it keeps forcing a stumble condition on every monster it hit, then destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSkill_공포의반지 : MonoBehaviour
{
    private BoxCollider2D mCollider;
    //목록에 넣는 이유: 혹시라도 같은 스킬 시전할 경우를 대비
    private List<MonsterInfo> mHitList;
    private float mElapsedTime;

    /// <summary>
    /// 0 is the hit window, 1 the stumble hold.
    /// </summary>
    private int State;


    // Use this for initialization
    void Start()
    {
        State = 0;
        mElapsedTime = 0;
        mCollider = GetComponent<BoxCollider2D>();
        mHitList = new List<MonsterInfo>();
        this.transform.position = MainCameraManager.instance.transform.position;
        mCollider.enabled = true;
        MainCameraManager.instance.CameraShake(0.4f, 0.2f);

    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused == true) { return; }
        if (State == 0)
        {
            mElapsedTime += Time.deltaTime;
            if (mElapsedTime > 0.07f)
            {
                mCollider.enabled = false;
                State = 1;
                mElapsedTime = 0;
            }
        }

        

        // Not an else-if, so the first hold step runs in the same step the window closes.
        if (State == 1)
        {
            mElapsedTime += Time.deltaTime;
            if (mElapsedTime >= 2.5f)
            {
                DestroyObject(this.gameObject);
                
            }
            // Reapplied every fixed step, so the stumble lasts as long as the object does.
            for (int i = 0; i < mHitList.Count; i++)
            {
                mHitList[i].SetCondition(MONSTERCONTIDION.강제스텀블);
            }
        }
    }
    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 10)
        {
            mHitList.Add(collision.transform.GetComponent<MonsterInfo>());
            bool die = collision.gameObject.GetComponent<MonsterMoveColliderChecker>().Hit(
                (int)PlayerManager.getInstance().GetLevel(),
                (double)PlayerManager.getInstance().TotalATK * 2.0f,
                0.0f,
                0.0f,
                (double)PlayerManager.getInstance().TotalACC,
                false
            );
        }
    }
}
