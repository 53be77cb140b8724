/*
 * Crystal pickup that gets a random upward impulse when it spawns and bobs its sprite child along
 * mCurve. When the player comes within 0.8 units, it tries to add the item chosen by SetDropInfo
 * to the inventory. On success, physics stops, ItemObtainAnimation takes over and this component
 * disables itself. Pausing freezes both the checks and the bob.
 */
using UnityEngine;

public class DropCrystalBehaviour : MonoBehaviour
{
    [SerializeField]
    public AnimationCurve mCurve = null;
    private BaseItem DropItem;
    public SpriteRenderer mRenderer = null;

    private float mElapsedTime;

    private Vector3 rndMove;
    private Vector3 mOriginPos;

    private float Speed = 0;

    private bool isInDistance;

    private void Awake()
    {
        isInDistance = false;
        mElapsedTime = 0.0f;
        // The upward force of 200 to 250 is applied once in Start. Speed sets how fast the bob
        // curve is walked, so drops bob out of step with each other.
        rndMove = Vector3.up * Random.Range(200f, 250f);
        Speed = Random.Range(0.3f, 0.5f);
    }

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Rigidbody2D>().AddForce(rndMove);

        mOriginPos = mRenderer.transform.localPosition;
    }

    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
        {
            return;
        }


        if (Vector2.Distance(transform.position, PlayerManager.getInstance().transform.position) < 0.8f)
        {
            // isInDistance allows one pickup try per approach. If ObtainItem refuses, the drop is
            // tried again only after the player leaves the 0.8 radius and comes back.
            if (!isInDistance)
            {
                if (InventoryUIManager.instance.Inventory.ObtainItem(DropItem, 0))
                {
                    GetComponent<Rigidbody2D>().simulated = false;
                    GetComponent<ItemObtainAnimation>().enabled = true;
                    enabled = false;
                }
            }
            isInDistance = true;
        }
        else
        {
            isInDistance = false;
        }

        mElapsedTime += Time.deltaTime * Speed;

        // The child renderer is moved up by the curve value times 0.15 from its starting local
        // position, and z is forced to 0.
        mRenderer.transform.localPosition =
            new Vector3(mOriginPos.x,
            mOriginPos.y + (mCurve.Evaluate(mElapsedTime) * 0.15f),
            0f);

       
    }

    public void ObtainAnimation()
    {

    }

    public void SetDropInfo(CRYSTALINFO info)
    {
        // Enum values without a branch leave DropItem unchanged.
        if(info == CRYSTALINFO.크리스탈_조각)
        {
            DropItem = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/크리스탈 조각");
        }
        else if(info == CRYSTALINFO.빛바랜_크리스탈)
        {
            DropItem = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/빛바랜 크리스탈");
        }
        else if (info == CRYSTALINFO.하급_크리스탈)
        {
            DropItem = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/하급 크리스탈");
        }
        else if (info == CRYSTALINFO.중급_크리스탈)
        {
            DropItem = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/중급 크리스탈");
        }
        else if (info == CRYSTALINFO.상급_크리스탈)
        {
            DropItem = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/상급 크리스탈");
        }
        else if (info == CRYSTALINFO.푸른_크리스탈)
        {
            DropItem = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/푸른 크리스탈");
        }
        else if (info == CRYSTALINFO.강렬한_푸른빛_크리스탈)
        {
            DropItem = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/강렬한 푸른빛 크리스탈");
        }
    }
}
