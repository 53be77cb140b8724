/*
 * Runs a panel of town recall buttons, where each button shares its index with a town in mTownList
 * and is shown only when save data holds a recall point for that town. Pressing a button hides
 * this panel and the pause UI and changes scene to the town. It then moves the player to the
 * town's RecallPoint and saves that spot as the last map.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RecallUIManager : MonoBehaviour
{
	private SoundClipBehaviour mSoundClipBehaviour;
	public GameObject mGameObjects;
	public static RecallUIManager instance = null;
	public MapData[] mTownList;

	public Button Btn_Close;
	/// <summary>
	/// Indexed together with mTownList, so it needs at least as many entries.
	/// </summary>
	public Button[] Btn_RecallBtn;

	void Awake()
    {
		instance = this;
		this.gameObject.SetActive(false);
		mGameObjects.SetActive(true);
    }

	void Start ()
    {
		mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();

		Btn_Close.onClick.AddListener(CloseUI);

		for (int i = 0; i < Btn_RecallBtn.Length; i++)
        {
			// Copies the index so each listener captures its own value.
			int select = i;
			Btn_RecallBtn[i].onClick.AddListener(delegate { SoundManager.instance.PlayDefaultBtnSound(); DoRecall(select); });
        }			

		// Passing true skips the registration popup at startup; later calls announce only towns
		// whose button goes from hidden to shown.
		CheckRecallAvailable(true);
	}

	public void CheckRecallAvailable(bool isFirst = false)
    {
		for (int i = 0; i < mTownList.Length; i++)
        {
			if(SaveDataManager.instance.GetRecallPoint(mTownList[i].mMapName) == true)
            {
				if( isFirst == false && Btn_RecallBtn[i].gameObject.activeSelf == false)
                {
					InfoPopupManager.instance.EnterInfoTextDelayed(string.Format("{0}이 포탈에 등록되었습니다.", mTownList[i].mMapName), 1.25f);
				}

				Btn_RecallBtn[i].gameObject.SetActive(true);
            }
            else
            {
				Btn_RecallBtn[i].gameObject.SetActive(false);
			}
        }
    }

	private void Update()
    {
	}

	public void DoRecall(int index)
    {
		mSoundClipBehaviour.PlaySFX(0);
		this.gameObject.SetActive(false);
		MainSystem.instance.PauseUI.gameObject.SetActive(false);
		// The transform is found now, but its position is read only in the first scene-change
		// callback.
		Transform mRecallTrigger = ((MapData)mTownList[index]).transform.GetComponentInChildren<RecallPoint>().transform;

		SceneManager.instance.ChangeNextScene(mTownList[index],
			() => {
				Vector2 Dest = mRecallTrigger.position;
				PlayerManager.getInstance().transform.position = Dest;
				SaveDataManager.instance.SetLastMap(mTownList[index], Dest, PlayerManager.getInstance().transform.localScale.x);

				if (QuestManager.instance.isFirstQuestLoad == true && SaveDataManager.instance.isHasQuest() == true)
                {
					SaveDataManager.instance.SetQuestDataAll();
				}
			},
			() => {
				// Clears any forced player behaviour after the scene change, if a player exists.
				if(PlayerManager.getInstance() != null)
					PlayerManager.getInstance().FORCESTATE = PLAYERFORCEBEHAVIOR.NONE;
			});
    }

	public void CloseUI()
    {
		SoundManager.instance.PlayDefaultBtnSound();
		this.gameObject.SetActive(false);
		MainSystem.instance.PauseUI.gameObject.SetActive(true);
	}
}
