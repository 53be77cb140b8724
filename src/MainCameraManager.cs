using UnityEngine;
using UnityEngine.Tilemaps;

// The MainSystem scene's camera: follows the player inside the current map's bounds, shakes,
// and spawns the floating damage / "Miss" numbers.
public class MainCameraManager : MonoBehaviour
{
    public static MainCameraManager instance;

    //데미지 숫자 프리팹 (처음엔 Text 가 꺼져 있어야 한다)
    public DamageNumberText mDamageNumberPrefab;
    //데미지 숫자를 붙일 부모 (월드 캔버스)
    public Transform mDamageNumberParent;

    private MapData mCurrentMap;
    private Bounds mBounds;

    private float mShakeAmount;
    private float mShakeTime;

    void Awake()
    {
        instance = this;
    }

    // 맵이 바뀔 때: 맵에서 가장 넓은 타일맵 충돌체(바닥)를 맵의 경계로 삼는다.
    public void Init(MapData map)
    {
        mCurrentMap = map;
        TilemapCollider2D[] tilemapArr = map.transform.GetComponentsInChildren<TilemapCollider2D>();
        for (int i = 0; i < tilemapArr.Length; i++)
        {
            if (i == 0 || tilemapArr[i].bounds.size.x > mBounds.size.x)
            {
                mBounds = tilemapArr[i].bounds;
            }
        }
    }

    public Bounds GetBounds()
    {
        return mBounds;
    }

    // amount: 흔들림 크기, time: 흔들림 시간. (0, 0) 이면 멈춘다.
    public void CameraShake(float amount, float time)
    {
        mShakeAmount = amount;
        mShakeTime = time;
    }

    void LateUpdate()
    {
        if (mCurrentMap == null || PlayerManager.getInstance() == null)
            return;

        // 플레이어를 따라가되 맵 경계 밖으로는 나가지 않는다.
        Vector3 target = PlayerManager.getInstance().transform.position;
        Vector3 pos = transform.position;
        pos.x = target.x;
        pos.y = target.y;
        if (pos.x < mBounds.min.x) pos.x = mBounds.min.x;
        if (pos.x > mBounds.max.x) pos.x = mBounds.max.x;
        if (pos.y < mBounds.min.y) pos.y = mBounds.min.y;
        if (pos.y > mBounds.max.y) pos.y = mBounds.max.y;

        if (mShakeTime > 0f)
        {
            Vector3 shake = Random.insideUnitSphere * mShakeAmount;
            pos.x += shake.x;
            pos.y += shake.y;
            mShakeTime -= Time.deltaTime;
        }
        transform.position = pos;
    }

    public void AddDamageNumberText(Transform target, int damage, Color color, float bojung = 0f, float bojungY = 0f, float scale = 1f)
    {
        DamageNumberText text = Instantiate<DamageNumberText>(mDamageNumberPrefab, mDamageNumberParent);
        text.Init(target, damage, color, bojung, bojungY, scale);
    }

    public void AddMissText(Transform target, Color color, float bojung = 0f, float bojungY = 0f, float scale = 1f)
    {
        DamageNumberText text = Instantiate<DamageNumberText>(mDamageNumberPrefab, mDamageNumberParent);
        text.InitMiss(target, color, bojung, bojungY, scale);
    }

    // 맵이 바뀔 때 떠 있는 데미지 숫자를 모두 지운다.
    public void RemoveAllDamageNumberText()
    {
        DamageNumberText[] textArr = mDamageNumberParent.GetComponentsInChildren<DamageNumberText>();
        for (int i = 0; i < textArr.Length; i++)
        {
            Destroy(textArr[i].gameObject);
        }
    }
}
