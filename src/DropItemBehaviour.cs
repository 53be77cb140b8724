/*
 * Equipment drop with a random upward impulse, a bobbing sprite child and pickup within 0.8 units
 * of the player. SetDropItem must run before Start, because Start copies the rarity sprite it
 * picked into the renderer. Pickup needs a blank inventory slot and a successful ObtainEquipItem
 * call. After that, physics stops, ItemObtainAnimation takes over and this component disables
 * itself.
 */
using UnityEngine;

public class DropItemBehaviour : MonoBehaviour
{
    [SerializeField]
    public AnimationCurve mCurve = null;
    private BaseItem DropItem;
    public SpriteRenderer mRenderer = null;
    private Sprite mySprite;

    private float mElapsedTime;
    private int Dan;

    private Vector3 rndMove;
    private Vector3 mOriginPos;

    private float Speed = 0;

    private EQUIPITEMTYPE mEquipType;

    private bool isInDistance;

    private void Awake()
    {
        isInDistance = false;
        mElapsedTime = 0.0f;
        Speed = Random.Range(0.3f, 0.5f);
        rndMove = Vector3.up * Random.Range(200f, 250f);
    }

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Rigidbody2D>().AddForce(rndMove);

        mRenderer.sprite = mySprite;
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
            if (!isInDistance)
            {
                // The && short-circuits, so ObtainEquipItem is not called when no blank slot is
                // found. Either failure waits until the player leaves the radius and comes back.
                if (InventorySystemManager.instance.mPlayerInventory.FindBlankSlot() &&
                    InventoryUIManager.instance.Inventory.ObtainEquipItem(DropItem, mEquipType, Dan))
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

        // The bob moves the sprite by the curve value times 0.15 units, with Speed between 0.3 and
        // 0.5 setting its pace.
        mRenderer.transform.localPosition =
            new Vector3(mOriginPos.x,
            mOriginPos.y + (mCurve.Evaluate(mElapsedTime) * 0.15f),
            0f);

    }


    public void SetDropItem(BaseItem item, DROPITEMTYPE type, EQUIPITEMTYPE equiptype, int dan = 0)
    {
        Dan = dan;
        DropItem = item;
        // The first two types share one sprite, and types without a branch leave mySprite unset.
        if (type == DROPITEMTYPE.공용아이템)
        {
            mySprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("DropItem/일반템");
        }
        else if (type == DROPITEMTYPE.일반아이템)
        {
            mySprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("DropItem/일반템");
        }
        else if (type == DROPITEMTYPE.고급아이템)
        {
            mySprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("DropItem/고급아이템");
        }
        else if (type == DROPITEMTYPE.레어아이템)
        {
            mySprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("DropItem/레어아이템");
        }
        else if (type == DROPITEMTYPE.유니크아이템)
        {
            mySprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("DropItem/유니크아이템");
        }
        else if (type == DROPITEMTYPE.레전드아이템)
        {
            mySprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("DropItem/전설아이템");
        }
        else if (type == DROPITEMTYPE.반지아이템)
        {
            mySprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("DropItem/유니크아이템");
            // The ring type replaces any dan argument with -1, and that value is what
            // ObtainEquipItem later receives.
            Dan = -1;
        }

        mEquipType = equiptype;
    }
}
