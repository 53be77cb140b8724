/*
 * Fires a burst of missiles at one monster. Init sets the count and the gaps between shots.
 * FixedUpdate clones the child "Missile" each time the next gap has passed and destroys the maker
 * after the last shot.
 */
using UnityEngine;

public class Visionheavyrain_missilemaker : MonoBehaviour {

    private Transform mTarget;
    private float[] mDelayTime;
    private int mMaxCount;
    private int mCurrentCount;

    private float mElapsedTime;

    private Visionheavyrain_missile MissilePrefab;

    public void Init(Transform target)
    {
        mTarget = target;
        mCurrentCount = 0;
        mElapsedTime = 0f;

        int SkillLevel = PlayerManager.getInstance().mSkillManager.GetSkillLevel("Visionheavyrain");
        // Integer division adds one missile per five skill levels: levels 1 to 4 give 3, 5 to 9
        // give 4, and 10 gives 5.
        mMaxCount = 3 + SkillLevel / 5;
        mDelayTime = new float[mMaxCount];

        //Init...
        mDelayTime[0] = 0;
        // The first missile fires on the first step. Each later one waits a random 0.2 to 0.7 s
        // after the previous, because the timer resets after every shot.
        for (int i = 1; i < mDelayTime.Length; i++)
            mDelayTime[i] = Random.Range(0.2f, 0.7f);

        MissilePrefab = transform.Find("Missile").GetComponent<Visionheavyrain_missile>();

        gameObject.SetActive(true);
        transform.position = mTarget.position;
    }

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void FixedUpdate () {

        if (MainSystem.instance.GamePaused)
            return;

        mElapsedTime += Time.deltaTime;
	    if(mElapsedTime >= mDelayTime[mCurrentCount])
        {
            var missile = GameObject.Instantiate(MissilePrefab);
            ObjectManager.instance.AddOtherObjects(missile.transform);
            // Each missile aims at the monster's position at spawn time, so a moving monster is
            // followed from shot to shot.
            missile.Init(mTarget.position,mTarget.GetComponent<MonsterMoveColliderChecker>());
            mCurrentCount++;

            if (mCurrentCount >= mMaxCount)
                GameObject.DestroyObject(gameObject);

            mElapsedTime = 0;
        }
	}
}
