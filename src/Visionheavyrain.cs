/*
 * Casts a missile rain on monsters around the camera position. Start pays the MP cost, moves the
 * skill to the camera and enables a catch collider, and for about 0.15 s OnCollisionEnter2D queues
 * every monster that touches it. FixedUpdate then disables the collider, clones the child
 * "MissileMaker" once per queued monster and calls SkillDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Visionheavyrain : SkillBase {

    private SoundClipBehaviour mSoundClipBehaviour;
    private Queue<Transform> mCatchTransformList;
    private float CheckTime;
    private BoxCollider2D mCatchCollider;
    private int State;

    private Visionheavyrain_missilemaker MissileMakerPrefab;

    void Awake()
    {
        State = 0;
        CheckTime = 0;
        mCatchCollider = GetComponent<BoxCollider2D>();
        mCatchTransformList = new Queue<Transform>();
        MissileMakerPrefab = transform.Find("MissileMaker").GetComponent<Visionheavyrain_missilemaker>();
    }

	// Use this for initialization
	void Start () {

        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();

        double NeedMP = NeedMp();
        Debug.Log("비전 폭우 UseMP : " + NeedMP);
        PlayerManager.getInstance().AddMP(-NeedMP);

        transform.position =(MainCameraManager.instance.transform.position);

        mSoundClipBehaviour.PlaySFX(0);

        mCatchCollider.enabled = true;
    }

    public override PLAYERSTATE SetStartAnimation(MoveColliderChecker player)
    {
        player.mAnimation.SetState(PLAYERSTATE.STATE_IDLE, false, false, 0, 0);
        player.mAnimation.SetState(PLAYERSTATE.STATE_CRY1, false, false, 0, 0);

        return PLAYERSTATE.STATE_CRY1;
    }

    // Update is called once per frame
    void FixedUpdate () {

        if (MainSystem.instance.GamePaused)
            return;

        if(State == 0)
        {
            // The time is tested before it is added, so the switch comes on the first step after
            // more than 0.15 s has built up.
            if (CheckTime > 0.15f)
            {
                State = 1;
                mCatchCollider.enabled = false;
            }
            CheckTime += Time.deltaTime;
        }
        else if(State == 1)
        {
            // A monster queued more than once gets one missile maker for each entry.
            while(mCatchTransformList.Count > 0)
            {
                Transform mT = mCatchTransformList.Dequeue();
                var missileMaker = GameObject.Instantiate(MissileMakerPrefab);
                ObjectManager.instance.AddOtherObjects(missileMaker.transform);
                missileMaker.Init(mT);
            }

            SkillDestroy();
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.layer == Define.Layer.MONSTER)
        {
            mCatchTransformList.Enqueue(collision.transform);
        }
    }
}
