/*
 * Soul stone pickup that works like the crystal drop: a random upward impulse, a bobbing sprite
 * child, and one inventory try per approach within 0.8 units of the player, after which
 * ItemObtainAnimation takes over. SetDropInfo picks the item asset and must run before the player
 * reaches it.
 */
using UnityEngine;

public class DropSoulStoneBehaviour : MonoBehaviour
{
    [SerializeField]
    public AnimationCurve mCurve = null;
    private BaseItem DropItem;
    public SpriteRenderer mRenderer = null;
    private Sprite mySprite;

    private float mElapsedTime;

    private Vector3 rndMove;
    private Vector3 mOriginPos;

    private float Speed = 0;

    private bool isInDistance;

    private void Awake()
    {
        isInDistance = false;
        mElapsedTime = 0.0f;
        // Sets a 200 to 250 upward force for the spawn hop and a bob pace between 0.3 and 0.5, so
        // drops bob out of step.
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
            // Only the step that enters the radius calls ObtainItem. A refused stone stays on the
            // ground until the player leaves and comes back.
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

        // The sprite child rides up to 0.15 units times the curve value around its local start.
        mRenderer.transform.localPosition =
            new Vector3(mOriginPos.x,
            mOriginPos.y + (mCurve.Evaluate(mElapsedTime) * 0.15f),
            0f);


    }

    public void SetDropInfo(SOULSTONEINFO info)
    {
        // Values without a branch leave DropItem as it was.
        if (info == SOULSTONEINFO.소울스톤_파편)
        {
            DropItem = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("SoulStone/소울스톤 파편");
        }
        else if (info == SOULSTONEINFO.빛바랜_소울스톤)
        {
            DropItem = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("SoulStone/빛바랜 소울스톤");
        }
        else if (info == SOULSTONEINFO.불안정_소울스톤)
        {
            DropItem = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("SoulStone/불안정 소울스톤");
        }
        else if (info == SOULSTONEINFO.완전한_소울스톤)
        {
            DropItem = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("SoulStone/완전한 소울스톤");
        }
        else if (info == SOULSTONEINFO.찬란한_소울스톤)
        {
            DropItem = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("SoulStone/찬란한 소울스톤");
        }
    }
}
