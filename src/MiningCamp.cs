/*
 * Runs a timed mining session. On Start it hides the player object and main UI, turns DropDelay
 * from minutes into seconds, and wires the close button to Leave. Each frame, Update first checks
 * whether the session must end: Leave is called when the inventory has no blank slot or when gold
 * falls below CostGold times the player level. Otherwise it advances three timers: the drop timer
 * calls SetDropItem, the per-minute cost timer deducts gold, and a minute counter feeds the status
 * text. After Leave sets isLeave, Update stops before the timers. OnDisable restores the player
 * and main UI unless OnApplicationQuit has set isApplicationQuit.
 */
using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine.U2D;
using UnityEngine.UI;
using UnityEngine.Events;
using Torus;
using UnityEngine.SceneManagement;

public class MiningCamp : MonoBehaviour
{
    /// <summary>
    /// Entered in minutes in the inspector and converted to seconds once in Start.
    /// </summary>
    [Tooltip("드롭시간(분)")]
    public ObscuredFloat DropDelay;
    
    [Tooltip("1분당 소모 골드")]
    public ObscuredDouble CostGold;
    /// <summary>
    /// Holds the gold from the latest gold drop, set in SetDropItem.
    /// </summary>
    ObscuredDouble EarnGold;

    public Text mText;
    public Button mBtn_Close;

    bool isApplicationQuit;

    /// <summary>
    /// Length of one minute in seconds; paces gold cost, the minute counter and the DropDelay
    /// conversion.
    /// </summary>
    const float CostDelay = 60f;


    float DropElapsedTime;          // 드랍 경과 시간
    float CostElapsedTime;          // 골드 소모 경과시간
    int TotalEarnItem;              // 총 획득 아이템
    double TotalSpendGold;          // 사용 골드
    
    float ElapsedTime;
    int ElapsedMIN;

    /// <summary>
    /// Set once by Leave so the scene change is requested only once and Update stops billing and
    /// dropping.
    /// </summary>
    bool isLeave;

    public void OnApplicationQuit()
    {
        isApplicationQuit = true;
    }

    public void OnDisable()
    {
        // Skipped while quitting, so the player object and main UI are only restored on a normal
        // disable.
        if (!isApplicationQuit)
        {
            if (PlayerManager.getInstance() != null)
            {
                PlayerManager.getInstance().gameObject.SetActive(true);
            }
            MainSystem.instance.MainUI.enabled = true;
            
        }
    }

    void Awake()
    {
        isApplicationQuit = false;
    }

    void Start()
    {
        isLeave = false;
        if (PlayerManager.getInstance() != null)
        {
            PlayerManager.getInstance().gameObject.SetActive(false);
        }
        
        MainSystem.instance.MainUI.enabled = false;

        // For example, an inspector value of 10 becomes 600 seconds.
        DropDelay = DropDelay * CostDelay;
        DropElapsedTime = 0;
        CostElapsedTime = 0;
        TotalSpendGold = 0;
        TotalEarnItem = 0;
        ElapsedTime = 0;

        mBtn_Close.onClick.AddListener(Leave);
    }

    void Update()
    {
        // Other code may re-enable the player object, so it is hidden again every frame. With no
        // PlayerManager the whole frame is skipped.
        if (PlayerManager.getInstance() != null)
        {
            if (PlayerManager.getInstance().gameObject.activeInHierarchy)
            {
                PlayerManager.getInstance().gameObject.SetActive(false);
            }
        }
        else
        {
            return;
        }

        if (!isLeave)
        {
            // The session ends when the inventory has no blank slot, because an item drop needs
            // one.
            if (!InventorySystemManager.instance.mPlayerInventory.FindBlankSlot())
            {
                Leave();
            }
        }
       
        if (!isLeave)
        {
            // The cost scales with level: CostGold 10 at level 20 needs at least 200 gold, or the
            // session ends.
            if (PlayerManager.getInstance().Gold < CostGold * (int)PlayerManager.getInstance().GetLevel())
            {
                Leave();
            }
        }
        else
        {
            return;
        }

        DropElapsedTime += Time.deltaTime;

        if (DropElapsedTime >= DropDelay)
        {
            SetDropItem();
            // Subtracting the interval keeps any overshoot for the next drop. Because this is an
            // if rather than a loop, at most one drop happens per frame.
            DropElapsedTime -= DropDelay;
        }

        CostElapsedTime += Time.deltaTime;

        if (CostElapsedTime >= CostDelay)
        {
            // Charges CostGold times the truncated level every 60 seconds. The same product is
            // added to the spent-gold total on the next line.
            PlayerManager.getInstance().AddGold(-CostGold * (int)PlayerManager.getInstance().GetLevel());
            TotalSpendGold += CostGold * (int)PlayerManager.getInstance().GetLevel();
            CostElapsedTime -= CostDelay;
        }

        ElapsedTime += Time.deltaTime;
        if (ElapsedTime >= CostDelay)
        {
            ElapsedTime -= CostDelay;
            // ElapsedMIN is not reset in Start, so it begins at its field default of 0.
            ElapsedMIN++;
        }
        

        mText.text = string.Format("채굴시간 : {0}분\r\n골드소모 : {1}골드\r\n얻은 아이템 수 : {2}개\r\n소지금액 : {3}골드", ElapsedMIN, TotalSpendGold, TotalEarnItem,PlayerManager.getInstance().Gold);
       
    }

    /// <summary>
    /// Rolls percent to pick one of three outcomes: below 10 gives a soul stone, 10 to below 70
    /// gives gold, and 70 or more gives a crystal. Every roll counts toward TotalEarnItem.
    /// </summary>
    public void SetDropItem()
    {
        float percent = UnityEngine.Random.Range(0f, 100f);

        BaseItem InstBaseItem = null;
        if ( percent < 10f)
        {
            Debug.Log("소울스톤 드랍");
            // A second roll picks the tier. The branches are tested top-down, and each needs both
            // the roll and the minimum level. For example, a roll of 0.3 at level 45 fails the
            // first branch on level and takes the second. Below level 20, the last branch is
            // always used.
            float percent2 = UnityEngine.Random.Range(0f, 100f);
            double level = (int)PlayerManager.getInstance().GetLevel();

            if (percent2 < 0.5f && level >= 50)
            {
                InstBaseItem =  AssetsLoader.getInstance().LoadAsset<BaseItem>("SoulStone/찬란한 소울스톤");
             
            }
            else if (percent2 < 1f && level >= 40)
            {
                InstBaseItem = AssetsLoader.getInstance().LoadAsset<BaseItem>("SoulStone/완전한 소울스톤");
                
            }
            else if (percent2 < 5f && level >= 30)
            {
                InstBaseItem = AssetsLoader.getInstance().LoadAsset<BaseItem>("SoulStone/불안정 소울스톤");
                
            }
            else if  (percent2 < 10f && level >= 20)
            {
                InstBaseItem = AssetsLoader.getInstance().LoadAsset<BaseItem>("SoulStone/빛바랜 소울스톤");
               
            }
            else
            {
                InstBaseItem = AssetsLoader.getInstance().LoadAsset<BaseItem>("SoulStone/소울스톤 파편");
            }

            InventoryUIManager.instance.Inventory.ObtainItem(InstBaseItem);
        }
        else if ( percent >= 10f && percent < 70f)
        {
            Debug.Log("골드 획득");

            // For example, level 10 gives 10 * 3 * 55 = 1650 gold.
            EarnGold = (int)PlayerManager.getInstance().GetLevel() * 3 * 55;                // 레벨 * 3 * 55
            PlayerManager.getInstance().AddGold(EarnGold);
        }
        else if (percent >= 70f)
        {
            Debug.Log("크리스탈 드롭");

            float percent2 = UnityEngine.Random.Range(0f, 100f);
            double level = (int)PlayerManager.getInstance().GetLevel();


            // Uses the same top-down tier test as soul stones but with six level gates. Below
            // level 10, the last branch is always used.
            if (percent2 < 0.5f && level >= 60)
            {
                InstBaseItem = AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/강렬한 푸른빛 크리스탈");
                
            }
            else if (percent2 < 1f && level >= 50)
            {
                InstBaseItem = AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/푸른 크리스탈");
              
            }
            else if (percent2 < 3f && level >= 40)
            {
                InstBaseItem = AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/상급 크리스탈");
               
            }
            else if (percent2 < 5f && level >= 30)
            {
                InstBaseItem = AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/중급 크리스탈");
               
            }
            else if (percent2 < 10f && level >= 20)
            {
                InstBaseItem = AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/하급 크리스탈");
            }
            else if (percent2 < 20f && level >= 10)
            {
                InstBaseItem = AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/빛바랜 크리스탈");
            }
            else
            {
                InstBaseItem = AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/크리스탈 조각");
            }

            InventoryUIManager.instance.Inventory.ObtainItem(InstBaseItem);
        }
        
        // Counts gold drops as well as items.
        TotalEarnItem++;
    }

    /// <summary>
    /// Passes the last town and two callbacks to ChangeNextScene. One callback moves the player to
    /// the stored town position, and the other clears FORCESTATE to NONE when a player exists.
    /// </summary>
    public void Leave()
    {
        if (isLeave == false)
        {
            isLeave = true;
            SceneManager.instance.ChangeNextScene(TownManager.instance.GetLastTown(),
                () =>
                {
                    Vector2 LastTownPos = TownManager.instance.GetLastPos();
                    PlayerManager.getInstance().transform.position = LastTownPos;
                }, 
                ()=>
                {
                    if (PlayerManager.getInstance() != null)
                    {
                        PlayerManager.getInstance().FORCESTATE = PLAYERFORCEBEHAVIOR.NONE;
                    }
                });
        }
    }
}
