/*
 * Death panel that, on enable, picks a message based on which of two expendability buffs the
 * player has, saves the last town's recall point as the last map, refills HP, MP and SP and saves
 * them, then shows MainPanel after half a second. Retry hides the panel, clears isDead and changes
 * scene to that town, placing the player at the recall point.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class YouDiedPanel : MonoBehaviour
{
    public GameObject MainPanel;
    public Button RetryBtn;
    public Text mPanelText;

    private string lasttown;

    private MapData recallmap;
    private Vector2 recallpos;

    void Awake()
    {
    }

    void Start()
    {
        RetryBtn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayDefaultBtnSound();
            DoRecall();
        });
    }

    void OnEnable()
    {
        // The buffs are checked in order and only change the message; experience is not adjusted
        // in this class.
        if (PlayerManager.getInstance().GetExpendabilityBuff("516f3aaa-fcc1-40ab-be1a-7a1aba9831d2") == true)
        {
            mPanelText.text = "당신은 사망하였습니다." + "\r\n" + "수련의 각인 효과로 인해" + "\r\n" + "경험치가 감소하지 않습니다.";
        }
        else if (PlayerManager.getInstance().GetExpendabilityBuff("8011d3e0-8309-4e23-a800-57ef2b81ce38") == true)
        {
            mPanelText.text = "당신은 사망하였습니다." + "\r\n" + "수련의 징표 효과로 인해" + "\r\n" + "경험치가 감소하지 않습니다.";
        }
        else
        {
            mPanelText.text = "당신은 사망하여" + "\r\n" + "2%의 경험치를 잃었습니다.";
        }
        lasttown = SaveDataManager.instance.GetLastTown();

        recallmap = Torus.AssetsLoader.getInstance().LoadAsset<MapData>(lasttown);
        // The recall position comes from the RecallPoint component among the loaded town asset's
        // children.
        Transform transform = recallmap.transform.GetComponentInChildren<RecallPoint>().transform;
        recallpos = transform.position;
        // Saving the town as the last map at death means a reload resumes there, even before Retry
        // is pressed.
        SaveDataManager.instance.SetLastMap(recallmap, recallpos, PlayerManager.getInstance().transform.localScale.x);
        // Set directly: AddHP ignores every change while isDead, which stays set until Retry.
        PlayerManager.getInstance().CurrentHP = PlayerManager.getInstance().TotalHP;
        PlayerManager.getInstance().AddMP(PlayerManager.getInstance().TotalMP, false);
        PlayerManager.getInstance().AddSP(PlayerManager.getInstance().TotalSP, false);
        SaveDataManager.instance.SetLastHPMPSP(false);
        StartCoroutine(BtnReveal());
    }

    void Update()
    {
    }

    IEnumerator BtnReveal()
    {
        // MainPanel appears half a second after the panel is enabled.
        yield return new WaitForSeconds(0.5f);
        MainPanel.gameObject.SetActive(true);
    }

    public void DoRecall()
    {
        MainPanel.gameObject.SetActive(false);
        gameObject.SetActive(false);
        // isDead is cleared here rather than on enable; the scene change only starts when lasttown
        // is non-null.
        PlayerManager.getInstance().isDead = false;
        if (lasttown != null)
        {
            // The first callback shows the player at the recall position, saves the map again and
            // restores quest data when both quest conditions hold; the second clears any forced
            // behavior and sets the grayscale camera to 1.0.
            SceneManager.instance.ChangeNextScene(recallmap, () =>
            {
                PlayerManager.getInstance().RendererOnOff(true);
                PlayerManager.getInstance().transform.position = recallpos;
                SaveDataManager.instance.SetLastMap(recallmap, recallpos, PlayerManager.getInstance().transform.localScale.x);

                if(QuestManager.instance.isFirstQuestLoad == true && SaveDataManager.instance.isHasQuest())
                {
                    SaveDataManager.instance.SetQuestDataAll();
                }
            }, () =>
            {
                if (PlayerManager.getInstance() != null)
                {
                    PlayerManager.getInstance().FORCESTATE = PLAYERFORCEBEHAVIOR.NONE;
                }

                MainSystem.instance.SetGrayScaleCamera(1.0f);
            });
        }
    }
}
