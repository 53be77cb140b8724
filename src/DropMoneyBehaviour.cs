/*
 * Gold drop that spawns with a random upward impulse, stays inside the camera's horizontal bounds
 * and bobs its sprite child along mCurve. It is collected on the first unpaused physics step where
 * either of two expendability buffs is active, or otherwise when the player is within 0.8 units.
 * SetMoneyIcon must run before Start, which copies the chosen sprite into the renderer.
 */
using UnityEngine;

public class DropMoneyBehaviour : MonoBehaviour
{
    private SoundClipBehaviour mSoundClipBehaviour = null;
    public AnimationCurve mCurve = null;
    public SpriteRenderer mRenderer = null;
    private Sprite mySprite;

    private Vector3 rndMove;
    private Vector3 mPos;

    private int Money;

    private float mElapsedTime;
    private Vector3 mOriginPos;

    private float Speed = 0;

    private void Awake()
    {
        // Vector2.up widens to a Vector3 here, so the 200 to 300 impulse is purely vertical.
        rndMove = Vector2.up * Random.Range(200f, 300f);
        Speed = Random.Range(0.3f, 0.5f);
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
    }

    // Start is called before the first frame update
    void Start()
    {
        mElapsedTime = 0.0f;
        GetComponent<Rigidbody2D>().AddForce(rndMove);

        mRenderer.sprite = mySprite;
        mOriginPos = mRenderer.transform.localPosition;


    }

    private void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
        {
            return;
        }

        if (MainCameraManager.instance != null)
        {
            mPos = transform.position;
            // Keeps x at least 0.2 units inside both camera edges; for example, with bounds from
            // -5 to 5, x stays between -4.8 and 4.8. The y position is left to physics.
            if(mPos.x <= MainCameraManager.instance.GetBounds().min.x + 0.2f)
            {
                mPos.x = MainCameraManager.instance.GetBounds().min.x + 0.2f;
            }

            //맥스 보더 넘지 못하게
            if (mPos.x >= MainCameraManager.instance.GetBounds().max.x - 0.2f)
            {
                mPos.x = MainCameraManager.instance.GetBounds().max.x - 0.2f;
            }
            transform.position = mPos;
        }

        // While either buff is active, the gold is collected at once wherever it lies. There is no
        // retry guard as in the item drops, because EarnGold always disables this component.
        if (PlayerManager.getInstance().GetExpendabilityBuff("e6b92343-eeee-4a77-850e-8fec1e11d29d"))
        {
            
            EarnGold();
           
        }
        else if (PlayerManager.getInstance().GetExpendabilityBuff("6c43a236-3728-4fcb-b6a5-17762fd2397e"))
        {
            
            EarnGold();
            
        }
        else if (Vector2.Distance(transform.position, PlayerManager.getInstance().transform.position) < 0.8f)
        {
            EarnGold();
        }


        mElapsedTime += Time.deltaTime * Speed;

        mRenderer.transform.localPosition =
            new Vector3(mOriginPos.x,
            mOriginPos.y + (mCurve.Evaluate(mElapsedTime) * 0.15f),
            0f);



     }

    /// <summary>
    /// Plays sound clip 0, credits the gold and hands the object to ItemObtainAnimation. The rest
    /// of the current FixedUpdate still runs, but no later step does.
    /// </summary>
    private void EarnGold()
    {
        //픽업사운드
        mSoundClipBehaviour.PlaySFX(0);

        PlayerManager.getInstance().AddGold(Money);

        GetComponent<Rigidbody2D>().simulated = false;
        GetComponent<ItemObtainAnimation>().enabled = true;
        enabled = false;
       
    }


    public void SetMoneyIcon(int money)
    {
        Money = money;

        // Thresholds step by 25. For example, 60 picks money_2, any amount up to 25 (including
        // zero and negatives) picks money_0, and 151 or more picks money_6.
        if(money <= 25)
        {
            mySprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("DropMoneyImage/money_0");
        }
        else if(money >= 26 && money <= 50)
        {
            mySprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("DropMoneyImage/money_1");
        }
        else if (money >= 51 && money <= 75)
        {
            mySprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("DropMoneyImage/money_2");
        }
        else if (money >= 76 && money <= 100)
        {
            mySprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("DropMoneyImage/money_3");
        }
        else if (money >= 101 && money <= 125)
        {
            mySprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("DropMoneyImage/money_4");
        }
        else if (money >= 126 && money <= 150)
        {
            mySprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("DropMoneyImage/money_5");
        }
        else if (money >= 151)
        {
            mySprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("DropMoneyImage/money_6");
        }

    }

    /// <summary>
    /// Normalizes v and turns it counterclockwise by the given degrees; for example, (0,1) by 90
    /// gives (-1,0). A zero vector stays zero.
    /// </summary>
    public Vector2 Vector2Rotate(Vector2 v, float degrees)
    {
        v = v.normalized;

        var sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        var cos = Mathf.Cos(degrees * Mathf.Deg2Rad);

        var tx = v.x;
        var ty = v.y;

        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);

        return v.normalized;
    }
}
