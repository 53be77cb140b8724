/*
 * One falling missile of the heavy rain. Init places it 10 units back along a fixed slanted
 * direction from the target point and works out damage, and FixedUpdate moves it toward and past
 * that point. Below the target height it feeds its depth to "_MinY" on its own material copy. On
 * the first such step it shakes the camera, shows the impact effect at the target, plays a sound
 * and hits the monster, then destroys the effect and itself after three effect frames. Init must
 * run before Start, which uses the Renderer that Init fetches.
 */
using UnityEngine;

public class Visionheavyrain_missile : MonoBehaviour {
    private SoundClipBehaviour mSoundClipBehaviour;
    public Material mClipingMat;

    public float Speed;
    public float EffectAnimationDelayTime;

    public float EffectAlphaSpeed;

    private Vector2 mMoveVec;
    private Vector2 mStartPosVec;
    private Vector3 mTargetPos;
    private Vector3 mPos;
    private SpriteRenderer Renderer;

    /// <summary>
    /// The depth below the target that maps to 1 on "_MinY": 1.2 units below gives 0.5.
    /// </summary>
    private float LenY;

    private SpriteRenderer EffectRenderer;
    private Sprite[] EffectSprites;
    private int State;

    private float EffectAnimElapsedTime;
    private int EffectAnimIndex;

    private float EffectAlpha;

    MonsterMoveColliderChecker Monster;

    double damage;
    double stumble;

    public void Init(Vector3 TargetPos,MonsterMoveColliderChecker monster)
    {
        Monster = monster;
        EffectAlpha = 1f;
        EffectAnimIndex = 0;
        EffectAnimElapsedTime = 0f;
        State = 0;
        LenY = 2.4f;
        Renderer = GetComponent<SpriteRenderer>();

        EffectSprites = new Sprite[3];
        for (int i = 0; i < EffectSprites.Length; i++)
            EffectSprites[i] = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("Skills/Visionheavyrain/visionheavyraineffect_" + i);
        
        EffectRenderer = transform.Find("Effect").GetComponent<SpriteRenderer>();

        mTargetPos = TargetPos;
        // (0.45, -2) normalizes to about (0.22, -0.98), so the start point is about 2.2 units left
        // of the target and 9.8 units above it.
        mMoveVec = new Vector2(0.45f, -2.0f).normalized;
        mStartPosVec = Vector2Rotate(mMoveVec, 180) * 10;
        mPos = new Vector3(mTargetPos.x + (mStartPosVec.x), mTargetPos.y + (mStartPosVec.y), 0);

        transform.position = mPos;

        gameObject.SetActive(true);

        int skillLV = PlayerManager.getInstance().mSkillManager.GetSkillLevel("Visionheavyrain") - 1;
        int VisionmissileLV = PlayerManager.getInstance().mSkillManager.GetSkillLevel("Visionmissile") - 1;

        // Example: TotalMP 1000, Visionmissile level 1 and Visionheavyrain level 3 (skillLV 2)
        // give 1000 × 1 × 1.14 × 0.9 = 1026, or 1539 with "#멸망의 비".
        damage = PlayerManager.getInstance().TotalMP * (1d + 0.04 * VisionmissileLV); // MP 공격
        damage = damage * (1d + 0.07 * skillLV); // 비전 폭우 공격 증가 계수

        double extraDMG = 0.8 + (PlayerManager.getInstance().mSkillManager.GetSkillLevel("Visionheavyrain") - 1) * 0.05;
        damage *= extraDMG;

        if (LegendOptionManager.instance.isLegendOption("#멸망의 비"))
            damage += damage * 0.5;

        stumble = 0;
    }

    // Use this for initialization
    void Start () {
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        // Each missile works on its own copy of mClipingMat, so its "_MinY" value leaves other
        // missiles unchanged.
        Renderer.material = new Material(mClipingMat);
    }
	
	// Update is called once per frame
	void FixedUpdate () {

        if (MainSystem.instance.GamePaused)
            return;

        mPos.x += mMoveVec.x * Time.deltaTime * Speed;
        mPos.y += mMoveVec.y * Time.deltaTime * Speed;
        transform.position = mPos;

        if(mPos.y <= mTargetPos.y)
        {
            float targetLen = mTargetPos.y - mPos.y;
            float target01Len = targetLen / LenY;

            Renderer.material.SetFloat("_MinY", target01Len);

            // target01Len is never negative inside this branch, so the impact comes on the first
            // step at or below the target height.
            if (State == 0 && target01Len>=0f)
            {
                State = 1;
                MainCameraManager.instance.CameraShake(0.07f, 0.02f);

                ObjectManager.instance.AddOtherObjects(EffectRenderer.transform);
                EffectRenderer.transform.position = mTargetPos;
                EffectRenderer.gameObject.SetActive(true);
                mSoundClipBehaviour.PlaySFX(0);
                // The hit is skipped if the monster has been deactivated, but the effect and sound
                // still play.
                if (Monster.gameObject.activeInHierarchy)
                    Monster.Hit((int)PlayerManager.getInstance().GetLevel(), 0, damage, PlayerManager.getInstance().TotalStumblePower * (stumble * 0.01), 0);
            }

            if (State == 1)
            {
                EffectAnimElapsedTime += Time.deltaTime;

                if(EffectAnimElapsedTime >= EffectAnimationDelayTime)
                {
                    EffectAnimIndex++;

                    if(EffectAnimIndex >= EffectSprites.Length)
                    {
                        EffectAnimIndex = EffectSprites.Length - 1;
                        State = 2;
                    }

                    EffectRenderer.sprite = EffectSprites[EffectAnimIndex];
                }

            }
            else if(State == 2)
            {
                EffectAlpha = 0;
                if(EffectAlpha <= 0f)
                {
                    EffectAlpha = 0;
                    GameObject.DestroyObject(EffectRenderer.gameObject);
                    GameObject.DestroyObject(gameObject);
                }
                EffectRenderer.color = new Color(1,1,1, EffectAlpha);
            }
        }

	}

    /// <summary>
    /// Rotates counter-clockwise by the given degrees and returns a unit vector, so 180 degrees
    /// simply reverses the direction.
    /// </summary>
    public Vector2 Vector2Rotate(Vector2 v, float degrees)
    {
        v = v.normalized;
        float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
        
        float tx = v.x;
        float ty = v.y;

        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);
        return v.normalized;
    }
}
