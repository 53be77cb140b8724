/*
 * Central scene controller reached through a static instance. It keeps an in-game clock in step
 * with server time, opens the menu canvases and tutorials, and builds the buff icons in the
 * character interface. The clock is set from a server response when the object wakes and again
 * whenever the app regains focus. Update then advances it one second for each accumulated second
 * of frame time. Each new clock value is handed to SaveDataManager, and a true result flags quests
 * for a refresh. The UI openers here only switch canvases or objects on.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MainSystem : MonoBehaviour
{
	public static MainSystem instance = null;

	[HideInInspector]
	public bool GamePaused = false;

	[HideInInspector]
	public bool ChangingMap = false; // true인 경우 캐릭터를 움직이지 못하게, 몬스터가 일어 나지 못하게 한다. 
	[HideInInspector]
	public bool PauseButtonActive = false;


	public Canvas MainUI; //화면 UI

	public Canvas StoryBookUI;
	public Canvas RecallUI; //귀환 UI
	public Canvas SkillTreeUI; //마법 리스트 UI
	public Canvas InventoryUI; //아이템 인벤토리 UI
	public Canvas PauseUI; //메뉴 UI
	public Canvas StatusUI; // 상태창 UI
	public Canvas CashShopUI;
	public Canvas SettingUI;

	public TutorialManager TutorialCanvas; // 튜토리얼은 화면에 따라 다르게 진행한다.

	public Transform ActPassiveIcons; // 액트뮤턴스, 패시브 아이콘을 보여줄 위치(캐릭터 인터페이스)
	public GameObject InventorySystem; // 인벤토리 시스템
	public CameraGrayscale[] mGrayCameras; // 흑백화 시키기.
	public YouDiedPanel mYouDiedCanvas;

	SkillBuffIconBehavior BuffIcon;
	ItemBuffIconBehavior BuffIcon_Item;
	void Awake()
	{
		instance = this;
		ChangingMap = false;
		GamePaused = false;
		PauseButtonActive = false;
		// Time is requested at startup, and GetCurrentTime runs from the coroutine's callback with
		// the finished request.
		StartCoroutine(TorusTimeManager.instance.GetCurrentTimeFromServer((www) => {
			GetCurrentTime(www);
			Debug.Log("Application Start");
		}));
	}
	public void OnApplicationFocus(bool focus)
	{
		// Only regaining focus fetches the time again; losing focus does nothing.
		if (focus)
		{
			StartCoroutine(TorusTimeManager.instance.GetCurrentTimeFromServer((www) => {
				GetCurrentTime(www);
				Debug.Log("Application Focus");
			}));
		}
	}
	/// <summary>
	/// Reads the "time" field of the JSON body, which must match "yyyy-MM-dd HH:mm:ss" exactly, or
	/// ParseExact throws.
	/// </summary>
	void GetCurrentTime(UnityWebRequest www)
	{
		string Message = www.downloadHandler.text;
		JObject result = JObject.Parse(Message);
		string sDate = result["time"].Value<string>();
		TorusTimeManager.instance.mCurrentTime = DateTime.ParseExact(sDate, "yyyy-MM-dd HH:mm:ss", null);
		if (SaveDataManager.instance.SetLastConnectTime(TorusTimeManager.instance.mCurrentTime, true))
		{
			QuestManager.instance.isNeedRefresh = true;
		}

		// Resetting the accumulator makes the next local tick come one full second after the
		// server time was applied.
		secondsCheck = 0;
	}

	// Use this for initialization
	void Start()
	{
		// Until the basic tutorial is recorded as done, the pause button is disabled. The tutorial
		// is shown after 2.8 s, and the delayed method checks the flag again before showing it.
		if (!SaveDataManager.instance.GetTutorial("기본UI설명과마을사람"))
		{
			instance.PauseButtonActive = false;
			// Invoke finds the method by its name string, so renaming the method breaks this call
			// without a compile error.
			Invoke("Invoke_튜토리얼확인", 2.8f);
		}
	}
	void Invoke_튜토리얼확인()
	{
		if (!SaveDataManager.instance.GetTutorial("기본UI설명과마을사람"))
		{
			OnTutorial(TUTORIALLIST.기본UI설명);
		}
	}

	public void OnTutorial(TUTORIALLIST index)
	{
		// The pause button stays disabled while a tutorial is showing and is turned back on only
		// by OffTutorial.
		instance.PauseButtonActive = false;
		TutorialCanvas.SetTutorial(index);
		TutorialCanvas.gameObject.SetActive(true);
	}
	public void OffTutorial()
	{
		TutorialCanvas.OffTutorial();
		TutorialCanvas.gameObject.SetActive(false);
		instance.PauseButtonActive = true;

	}

	/// <summary>
	/// Carries fractional frame time from one frame to the next.
	/// </summary>
	float secondsCheck = 0; //합이 1초 넘는 지 체크
	// Update is called once per frame
	void Update()
	{
		secondsCheck += Time.deltaTime;
		// At most one second is added per frame. For example, frames summing to 1.25 advance the
		// clock one second and keep 0.25. A 3-second frame adds one second now and leaves 2, which
		// is paid out one second per following frame.
		if (secondsCheck >= 1)
		{
			TorusTimeManager.instance.mCurrentTime = TorusTimeManager.instance.mCurrentTime.AddSeconds(1);

			if (SaveDataManager.instance.SetLastConnectTime(TorusTimeManager.instance.mCurrentTime, true))
			{
				QuestManager.instance.isNeedRefresh = true;
			}
			--secondsCheck;
		}
	}

	public void OnRecallUI()
	{
		RecallUI.gameObject.SetActive(true);
		PauseUI.gameObject.SetActive(false);
	}

	public void OnSkillTreeUI()
	{
		// This enables the Canvas component, not its game object, and then refreshes the skill UI
		// inside it.
		SkillTreeUI.enabled = true;
		SkillTreeUI.GetComponentInChildren<SkillUIManager>().RefreshAllUI();
	}
	public void OnInventoryUI()
	{
		//삭제기간이 지난것들을 찾자.
		InventorySystemManager.instance.mPlayerInventory.RefreshEquipItemExpiredItem();
		PlayerManager.getInstance().mPlayerEquipments.RefreshEquipItemExpiredItem();

		InventorySystemManager.instance.mCurrentActiveUI = ACTIVEUI.INVENTORYUIMANAGER;
		InventorySystemManager.instance.mPlayerInventory.gameObject.SetActive(true);
		// The single player inventory object is moved under InventoryParents[0], and
		// mCurrentActiveUI marks the inventory screen as its current user.
		InventorySystemManager.instance.mPlayerInventory.transform.SetParent(InventorySystemManager.instance.InventoryParents[0]);
		InventoryUIManager.instance.InitEquipments();
		InventoryUI.enabled = true;
	}
	public void OnStoryBookUI()
	{
		StoryBookUI.gameObject.SetActive(true);
	}
	public void OnStatusUI()
	{
		StatusUI.gameObject.SetActive(true);
	}
	public void OnCashShopUI()
	{
		CashShopUI.gameObject.SetActive(true);
	}
	public void OnSettingUI()
	{
		SettingUI.gameObject.SetActive(true);
	}

	public void OnPauseUI()
	{
		// The pause-menu tutorial appears only after the basic tutorial is done, and only until it
		// has been recorded itself.
		if (SaveDataManager.instance.GetTutorial("기본UI설명과마을사람") && !SaveDataManager.instance.GetTutorial("일시정지메뉴설명"))
		{
			OnTutorial(TUTORIALLIST.일시정지설명);
		}

		// HP, MP and SP are saved before the pause menu is shown.
		SaveDataManager.instance.SetLastHPMPSP(false);
		PauseUI.gameObject.SetActive(true);
	}

	/// <summary>
	/// Debug helper that resets all cooldowns and refills HP, MP and SP to their totals.
	/// </summary>
	public void Test_ReduceAllCoolTime()
	{
		PlayerManager.getInstance().mSkillManager.Test_ReduceAllCoolTime();
		PlayerManager.getInstance().AddHP((double)PlayerManager.getInstance().TotalHP, false);
		PlayerManager.getInstance().AddMP((double)PlayerManager.getInstance().TotalMP, false);
		PlayerManager.getInstance().AddSP((double)PlayerManager.getInstance().TotalSP, false);
	}
	public void Test_LevelUp()
	{
		// Adds exactly the missing experience. For example, current 40 and next 100 adds 60.
		PlayerManager.getInstance().AddExp(PlayerManager.getInstance().GetNextExp() - PlayerManager.getInstance().GetCurrentExp());
	}

	#region 액트스킬 아이콘, 패시브 스킬 아이콘 추가
	public void AddActPassiveIcon(SkillBase skill)
	{
		// The icon prefab is loaded on the first call and cached for later ones.
		if (BuffIcon == null)
		{
			BuffIcon = Torus.AssetsLoader.getInstance().LoadAsset<SkillBuffIconBehavior>("Skills/BuffIcon");
		}

		SkillBuffIconBehavior prefab = Instantiate(BuffIcon, ActPassiveIcons);
		prefab.mIcon.sprite = skill.mSkillInfo.Icon;
		// For example, a current time of 3 with a maintain time of 10 gives a fill of 0.7.
		prefab.mFade.fillAmount = 1-(skill.MaintainCurrentTime_Base / skill.MaintainTime_Base);
		// The stack count is written only when it is above zero.
		if (skill.Reiteration > 0)
		{
			prefab.mNumber.text = skill.Reiteration.ToString();
		}
		// The skill keeps a reference to its own icon.
		skill.mBuffIcon = prefab;
	}
	public void AddActPassiveIcon_ExpendabilityBuff(ExpendabilityBuffItemInfo item)
	{
		if (BuffIcon_Item == null)
		{
			BuffIcon_Item = Torus.AssetsLoader.getInstance().LoadAsset<ItemBuffIconBehavior>("ExpendabilityBuffItem/BuffIcon");
		}

		ItemBuffIconBehavior prefab = Instantiate(BuffIcon_Item, ActPassiveIcons);
		prefab.mIcon.sprite = item.ItemImage;
		prefab.guid = item.ItemGUID;
		// Whole seconds left until ExpiredTime, truncated toward zero.
		int RemainTime = (int)item.buff.ExpiredTime.Subtract(TorusTimeManager.instance.mCurrentTime).TotalSeconds;
		prefab.mRemainTime = RemainTime;
		prefab.mEndTime = item.buff.time;
		prefab.mFade.fillAmount = 1 - (RemainTime / item.buff.time);
		// The dictionary keeps the first icon registered for a GUID. A repeat call still
		// instantiates a new icon.
		if (!PlayerManager.getInstance().mExpendabilityBuffIconDic.ContainsKey(item.ItemGUID))
		{
			PlayerManager.getInstance().mExpendabilityBuffIconDic.Add(item.ItemGUID, prefab);
		}
	}

	#endregion
	public void SetGrayScaleCamera(float amount)
	{
		// The same intensity is applied to every listed camera.
		for (int i = 0; i < mGrayCameras.Length; i++)
		{
			mGrayCameras[i].Setintensity(amount);
		}
	}
	public void OnYouDied()
	{
		mYouDiedCanvas.gameObject.SetActive(true);
	}
}
