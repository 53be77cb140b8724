using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Torus;
using System.Linq;
using System.Text;
using System;

// 스킬창 UI를 관리하는 스크립트
public class SkillUIManager : MonoBehaviour
{
	// UICamera
	public Camera UICamera = null;
	// 스킬 Drag용 스킬 아이콘 오브젝트
	public Image SkillIconDragObject = null;

    /// <summary>
    /// Set in Awake. The last SkillUIManager to wake up is the one held here.
    /// </summary>
    public static SkillUIManager instance;

    // 스킬 트리 정보 리스트
    List<SkillTreeInfo> mSkillTreeInfos = null;
    // 스킬 포인트 Text
    public Text mSkillPointText = null;

    // 스킬 슬롯들
    public Button[] mSkillSlots = null;
    // 스킬 스냅 해당 스킬 슬롯 인덱스
    public int mSnapIndex = -1;
    // 슬롯에서 스킬 드래그한 스킬의 이름
    string mDragSkillName = null;
    // 클릭 셋팅중인 슬롯. 음수면 없음
    public int mSkillAddByClick = -1;

    // 스킬 디테일 UI 프레임
    public GameObject mSkillDetail_Frame = null;
	// 스킬 디테일 UI 아이콘
	public Image mSkillDetail_Icon = null;
	// 스킬 디테일 UI 레벨
	public Text mSkillDetail_Level = null;
	// 스킬 디테일 UI 레벨업 버튼
	public Button mSkillDetail_Btn_Plus = null;
	// 스킬 디테일 UI 창 닫기 버튼
	public Button mSkillDetail_Btn_Close = null;
	// 스킬 디테일 UI 설명
	public Text mSkillDetail_Description = null;
	// 스킬 디테일 UI 회색화 머티리얼
	public Material mSkillDetail_GrayScale = null;
    // 스킬 UI 닫기 버튼
    public Button mSkillUI_Btn_Close = null;

	// 메인 스킬 버튼
	public UI_SkillBtnAnim[] MainUISkillBtn = null;

	// 스킬 슬롯 스프라이트
	public Sprite[] MainSkillSlotSprites = null;

	/// <summary>
	/// Runs before Start. The slot sprites must be loaded here, before LocknUnlockSkillSlot uses
	/// them at the end of this method.
	/// </summary>
	private void Awake()
    {
		// Index 0 is the unlocked slot sprite and index 1 is the locked one.
		MainSkillSlotSprites = new Sprite[2];
		MainSkillSlotSprites[0] = AssetsLoader.getInstance().LoadAsset<Sprite>("UI/ui_skillbutton");
		MainSkillSlotSprites[1] = AssetsLoader.getInstance().LoadAsset<Sprite>("UI/ui_skillbuttonlock");

		// -1 means no slot is chosen by click and no slot is a drag target.
		mSkillAddByClick = -1;
        mSnapIndex = -1;

        // 본인 인스턴스 초기화
        instance = this;

        // 스킬 트리 정보 리스트 구하기
        mSkillTreeInfos = GetComponentsInChildren<SkillTreeInfo>().ToList<SkillTreeInfo>();
        // 스킬 슬롯 구하기
        mSkillSlots = transform.Find("SkillSlots").GetComponentsInChildren<Button>();
        // 스킬 UI창 닫기 버튼 이벤트
        mSkillUI_Btn_Close.onClick.AddListener(() =>
		{
			SoundManager.instance.PlayDefaultBtnSound();
			CloseSkillUI();
		});

		// 잠금 처리
		LocknUnlockSkillSlot();
	}

    /// <summary>
    /// Recomputes player stats when the window closes, so skill level changes take effect then.
    /// </summary>
    void CloseSkillUI()
    {
        // 클릭 셋팅중인 슬롯 있을 시
        if (mSkillAddByClick >= 0)
        {
            // 슬롯 Choice 오브젝트가 켜져있는지 확인
            if (mSkillSlots[mSkillAddByClick].transform.Find("Choice").gameObject.activeInHierarchy == true)
            {
                // 슬롯 오브젝트 Choice 꺼주기
                mSkillSlots[mSkillAddByClick].transform.Find("Choice").gameObject.SetActive(false);
            }
        }

        // Clears the click choice even when none was set, so the next open starts with no slot
        // chosen.
        mSkillAddByClick = -1;

        // 스탯 수치 계산
        PlayerManager.getInstance().CalcedPlayerBase();

        // 스킬UI창 Canvas 꺼주기(after UI창 닫기)
        transform.parent.GetComponent<Canvas>().enabled = false;
    }

    // 모든 스킬슬롯 초기화 해주기
    public void ResetAllSkillSlot()
    {
        for(int i = 0; i < mSkillSlots.Length; i++)
        {
            // 스킵 Snap 오브젝트가 켜져있는지 확인
            if (mSkillSlots[i].transform.Find("Snap").gameObject.activeInHierarchy == true)
            {
                // Snap 오브젝트가 켜져 있으므로 꺼주기
                mSkillSlots[i].transform.Find("Snap").gameObject.SetActive(false);
            }

            // 스킬슬롯 SnapImage Sprite null로 초기화
            mSkillSlots[i].transform.Find("Snap").GetComponent<Image>().sprite = null;
        }

        // 스킬트리 정보들 초기화
        for (int i = 0; i < mSkillTreeInfos.Count; i++)
        {
            // 스킬트리 정보 초기화
            mSkillTreeInfos[i].Refresh();
        }
    }

    /// <summary>
    /// Start runs after every Awake, so the UI camera and the saved slots are read once other
    /// objects have set themselves up.
    /// </summary>
    private void Start()
	{
		// 스킬UI창 카메라 찾기
		UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();

		// 스킬 슬롯 버튼 초기화
		SkillSlotButtonInit();

		// 스킬포인트 Text 갱신
		mSkillPointText.text = string.Format("{0}", PlayerManager.getInstance().mSkillManager.SkillPoint);

		// 메인 스킬 슬롯에 장착된 스킬 UI에 할당하기
		for (int i = 0; i < MainUISkillBtn.Length; ++i)
		{
			// 저장된 스킬 정보 받아오기
			string skill = SaveDataManager.instance.GetSkillSlot(i);

			// 스킬 UI의 스킬 슬롯 변경하기
			MainUISkillBtn[i].SetSkill(SkillExtensionSetCheck(skill));

			// 아무것도 없는 스킬 슬롯이 아닐때
			if (MainUISkillBtn[i].GetCurrentSkillName().CompareTo("#blank") != 0)
			{
				// 스킬창 UI 슬롯에 할당
				mSkillSlots[i].transform.Find("Snap").gameObject.SetActive(true);
				// The slot copies the sprite from the main button after SetSkill, so SetSkill must
				// have set that image first.
				mSkillSlots[i].transform.Find("Snap").GetComponent<Image>().sprite = MainUISkillBtn[i].GetComponent<Image>().sprite;

				// 스킬매니저에 할당
				PlayerManager.getInstance().mSkillManager.SkillSlots.Add(skill, i);

			}
		}
    }

    private void OnEnable()
    {

	}

    private void Update()
    {
        // 스킬 아이콘 드래그 인 체크
        SkillSlotDragInCheck();
    }

	// 잠금 및 잠금 해제 처리
	void LocknUnlockSkillSlot()
	{
		// 루프
		for (int i = 0; i < MainUISkillBtn.Length; ++i)
		{
			// 스킬 슬롯 보임 여부
			if (i < (int)PlayerManager.getInstance().mSkillManager.SkillSlot)
			{
				// 슬롯 스프라이트 처리
				MainUISkillBtn[i].GetComponent<Image>().sprite = MainSkillSlotSprites[0];

				// 슬롯 잠금 처리
				mSkillSlots[i].transform.Find("Lock").gameObject.SetActive(false);
				// Slots below SkillManager.SkillSlot are unlocked. Only the unlocked branch hides
				// "Lock"; the locked branch just disables the Button.
				mSkillSlots[i].enabled = true;
			}
			else
			{
				// 슬롯 스프라이트 처리
				MainUISkillBtn[i].GetComponent<Image>().sprite = MainSkillSlotSprites[1];

				// 슬롯 잠금 처리
				mSkillSlots[i].enabled = false;
			}
		}
	}

    // 스킬슬롯 버튼 초기화
    void SkillSlotButtonInit()
    {
        // Each slot gets its own copy of the index, because a lambda that used the loop variable
        // would see its final value.
        for (int i = 0; i < mSkillSlots.Length; i++)
        {
            // 마우스 또는 터치 이벤트 트리거 추가
            EventTrigger trigger = mSkillSlots[i].gameObject.AddComponent<EventTrigger>();

            // 눌렀을 때 이벤트 핸들러
            EventTrigger.Entry dragTrigger = new EventTrigger.Entry();
            dragTrigger.eventID = EventTriggerType.PointerDown;
            // A copy made for each pass so this handler keeps this slot's index.
            int index1 = i;
            dragTrigger.callback.AddListener((e) => Trigger_Push(e as PointerEventData, index1));
            trigger.triggers.Add(dragTrigger);

            // 뗐을 때 이벤트 핸들러
            EventTrigger.Entry dropTrigger = new EventTrigger.Entry();
            dropTrigger.eventID = EventTriggerType.PointerUp;
            int index2 = i;
            dropTrigger.callback.AddListener((e) => Trigger_Pop(e as PointerEventData, index2));
            trigger.triggers.Add(dropTrigger);

            // 드래그 중 이벤트 핸들러
            EventTrigger.Entry dragMoveTrigger = new EventTrigger.Entry();
            dragMoveTrigger.eventID = EventTriggerType.Drag;
            int index3 = i;
            dragMoveTrigger.callback.AddListener((e) => Trigger_Move(e as PointerEventData, index3));
            trigger.triggers.Add(dragMoveTrigger);

            // 클릭 이벤트 핸들러
            int index4 = i;
            mSkillSlots[i].onClick.AddListener(()=>Trigger_OnClick(index4));

        }
    }

    // 스킬 슬롯 클릭시 핸들러
    void Trigger_OnClick(int index)
    {
        // A second click on the chosen slot clears the choice. A click on another slot moves the
        // Choice mark there. SetClickInSkillSlot then fills the chosen slot.
        SoundManager.instance.PlayDefaultBtnSound();
        // 클릭 셋팅중인 슬롯 있을 시
        if (mSkillAddByClick >= 0)
        {
            // 클릭 셋팅중인 슬롯이 클릭하는 슬롯과 같으면
            if (mSkillAddByClick == index)
            {
                // 슬롯 Choice 오브젝트가 켜져있으면
                if (mSkillSlots[mSkillAddByClick].transform.Find("Choice").gameObject.activeInHierarchy == true)
                {
                    // 슬롯 오브젝트 Choice 꺼주기
                    mSkillSlots[mSkillAddByClick].transform.Find("Choice").gameObject.SetActive(false);
                }

                // 클릭 셋팅중인 슬롯 초기화
                mSkillAddByClick = -1;
            }
            else
            {
                // 슬롯 Choice 오브젝트가 켜져있으면
                if (mSkillSlots[mSkillAddByClick].transform.Find("Choice").gameObject.activeInHierarchy == true)
                {
                    // 슬롯 오브젝트 Choice 꺼주기
                    mSkillSlots[mSkillAddByClick].transform.Find("Choice").gameObject.SetActive(false);
                }

                // The old slot's Choice is turned off first, so only one slot shows it at a time.
                mSkillAddByClick = index;

                // 슬롯 Choice 오브젝트가 꺼져있으면
                if (mSkillSlots[mSkillAddByClick].transform.Find("Choice").gameObject.activeInHierarchy == false)
                {
                    // 슬롯 오브젝트 Choice 켜주기
                    mSkillSlots[mSkillAddByClick].transform.Find("Choice").gameObject.SetActive(true);
                }

                Debug.Log("mSkillAddByClick : " + mSkillAddByClick);
            }
        }
        else
        {
            mSkillAddByClick = index;

            // 슬롯 Choice 오브젝트가 꺼져있으면
            if (mSkillSlots[mSkillAddByClick].transform.Find("Choice").gameObject.activeInHierarchy == false)
            {
                // 슬롯 오브젝트 Choice 켜주기
                mSkillSlots[mSkillAddByClick].transform.Find("Choice").gameObject.SetActive(true);
            }

            Debug.Log("mSkillAddByClick : " + mSkillAddByClick);
        }
    }

    // 스킬슬롯 드래그시 핸들러
    void Trigger_Move(PointerEventData e, int index)
    {
        // 드래그하는 스킬 이름 등록되어 있을시
        if(mDragSkillName.Length > 0)
        {
            Vector3 point = UICamera.ScreenToWorldPoint(e.position);
            // The z value is flattened so the icon stays on the UI plane in front of the UI
            // camera.
            point.z = 0;
            SkillIconDragObject.rectTransform.position = point;
        }
    }

    // 스킬슬롯 손 뗄 시 핸들러
    void Trigger_Pop(PointerEventData e, int index)
    {
        // 드래그 중이던 오브젝트 들고 있을 시
        if (mDragSkillName.Length > 0)
        {
            // 아이콘 드래그 오브젝트 꺼주기
            if (SkillIconDragObject.gameObject.activeInHierarchy == true)
            {
                SkillIconDragObject.gameObject.SetActive(false);
            }

            // 스냅 인덱스 있을 시
            if (mSnapIndex >= 0)
            {
                // 해당 슬롯에 스킬 추가
                SetDragInSkillSlot(SkillIconDragObject.sprite, mDragSkillName);
            }
            else if (PlayerManager.getInstance().mSkillManager.SkillSlots.ContainsKey(mDragSkillName))
            {
                // 스킬 슬롯에서 스킬 드래그해서 어떤 슬롯에도 포함안시키고 밖에서 손때고 밖에 버려졌으면
                // 올려진 아이콘 오브젝트의 SKillName으로 스킬 매니저에서 스킬 슬롯 인덱스 찾기
                int slot_index = PlayerManager.getInstance().mSkillManager.SkillSlots[mDragSkillName];
                
                // 슬롯 Snap 오브젝트 켜져있으면
                if (mSkillSlots[slot_index].transform.Find("Snap").gameObject.activeInHierarchy == true)
                {
                    // 슬롯 스냅 오브젝트 꺼주기
                    mSkillSlots[slot_index].transform.Find("Snap").gameObject.SetActive(false);
                }

                // 슬롯 스냅 이미지 초기화
                mSkillSlots[slot_index].transform.Find("Snap").GetComponent<Image>().sprite = null;

                // 스킬 매니저에서 SkillSlots에 스킬 이름 제거
                PlayerManager.getInstance().mSkillManager.SkillSlots.Remove(mDragSkillName);

				// 스킬 확장 체크 Remove
				SkillExtensionPopCheck(mDragSkillName);

				// 메인 스킬 버튼에서 스킬 장착 해제 처리
				MainUISkillBtn[slot_index].SetSkill("#blank");

				// 저장된 스킬 장착 슬롯 정보 수정
				SaveDataManager.instance.SetSkillSlot(slot_index, "#blank");
			}

            // 아이콘 이미지 초기화
            SkillIconDragObject.sprite = null;
            // The icon's sprite is now null, which stops SkillSlotDragInCheck from updating
            // mSnapIndex in the next frame.
            SkillIconDragObject.rectTransform.position = Vector3.zero;
        }

        // Ends the drag whatever the outcome, so the next Move or Pop does nothing until a new
        // press.
        mDragSkillName = string.Empty;
    }

    // 스킬슬롯 터치시 핸들러
    void Trigger_Push(PointerEventData e, int index)
    {
        Debug.Log("Trigger Push : " + index);
        // Cleared on every press, so a press on an empty slot leaves no drag in progress. Move and
        // Pop check this string's length, so it must never be null once a press has happened.
        mDragSkillName = string.Empty;
        // 누르는 슬롯이 비어있지 않을 시
        if (PlayerManager.getInstance().mSkillManager.SkillSlots.ContainsValue(index))
        {
            // 드래그하는 스킬 이름 지정
            mDragSkillName = PlayerManager.getInstance().mSkillManager.SkillSlots.FirstOrDefault(x => x.Value == index).Key;

            // 드래그 아이콘 오브젝트 꺼져있을 시
            if (SkillIconDragObject.gameObject.activeInHierarchy == false)
            {
                // 드래그 아이콘 오브젝트 다시 켜주기
                SkillIconDragObject.gameObject.SetActive(true);
            }

            // 드래그 아이콘 오브젝트를 UI 카메라 위치로 옮겨주기
            Vector3 point = UICamera.ScreenToWorldPoint(e.position);
            // The z value is flattened so the icon stays on the UI plane in front of the UI
            // camera.
            point.z = 0;
            SkillIconDragObject.rectTransform.position = point;

            // 위치 조정 후 스킬아이콘 드래그 오브젝트의 스프라이트를 해당 슬롯 아이콘 스프라이트로 초기화
            SkillIconDragObject.sprite = mSkillSlots[index].transform.Find("Snap").GetComponent<Image>().sprite;

            // 슬롯 Snap 오브젝트가 켜져있으면
            if (mSkillSlots[index].transform.Find("Snap").gameObject.activeInHierarchy == true)
            {
                // 슬롯 스냅 오브젝트 꺼주기
                mSkillSlots[index].transform.Find("Snap").gameObject.SetActive(false);
            }

            // 슬롯 스냅 이미지 초기화
            mSkillSlots[index].transform.Find("Snap").GetComponent<Image>().sprite = null;
        }
    }

    // 스킬 슬롯에 드래그 한 스킬 아이콘 드랍 체크하는 함수
    void SkillSlotDragInCheck()
    {
        // 아이콘 드래그 오브젝트 스프라이트 들고 있을 시
        if (SkillIconDragObject.sprite != null)
        {
            // Runs every frame while a drag icon has a sprite. mSnapIndex is reset and rebuilt so
            // that it always names the slot under the icon, or -1 if there is none.
            Debug.Log("snap : " + mSnapIndex);

            mSnapIndex = -1;

            // The first unlocked slot within 50 units wins and the loop stops there. Slots after it
            // keep whatever Choice state they already had.
            for (int i = 0; i < mSkillSlots.Length; i++)
            {
                // 일정 거리이내에 도달 시
                if (i < (int)PlayerManager.getInstance().mSkillManager.SkillSlot && Vector2.Distance(mSkillSlots[i].transform.position, SkillIconDragObject.transform.position) < 50)
                {
                    mSnapIndex = i;

                    Debug.Log("Choice");

                    // 슬롯 Choice 오브젝트가 꺼져있으면
                    if (mSkillSlots[i].transform.Find("Choice").gameObject.activeInHierarchy == false)
                    {
                        // 슬롯 오브젝트 Choice 켜주기
                        mSkillSlots[i].transform.Find("Choice").gameObject.SetActive(true);
                    }
                    break;
                }
                else
                {
                    // 슬롯 Choice 오브젝트가 켜져있으면
                    if (mSkillSlots[i].transform.Find("Choice").gameObject.activeInHierarchy == true)
                    {
                        // 슬롯 오브젝트 Choice 꺼주기
                        mSkillSlots[i].transform.Find("Choice").gameObject.SetActive(false);
                    }
                    mSnapIndex = -1;
                }
            }
        }
    }

    // 스킬 스냅에서 클릭해서 추가
    public void SetClickInSkillSlot(Sprite icon, string name)
    {
        // 추가하는 스킬이 이미 들어가 있는지 확인
        if (PlayerManager.getInstance().mSkillManager.SkillSlots.ContainsValue(mSkillAddByClick))
        {
            // 스킬 이름 받아오기
            string skillName = PlayerManager.getInstance().mSkillManager.SkillSlots.FirstOrDefault(x => x.Value == mSkillAddByClick).Key;
            // 들어가 있는 스킬 지워주기
            PlayerManager.getInstance().mSkillManager.SkillSlots.Remove(skillName);

			// 스킬 확장 체크 Remove
			SkillExtensionPopCheck(skillName);
        }

        // 스킬 이름이 스킬 매니저 스킬 리스트에 있는지 체크
        if (PlayerManager.getInstance().mSkillManager.SkillSlots.ContainsKey(name))
        {
            // 해당 슬롯 인덱스 찾기
            int slot_index = PlayerManager.getInstance().mSkillManager.SkillSlots[name];

            // 슬롯 Snap 오브젝트 켜져있으면
            if (mSkillSlots[slot_index].transform.Find("Snap").gameObject.activeInHierarchy == true)
            {
                // 슬롯 스냅 오브젝트 꺼주기
                mSkillSlots[slot_index].transform.Find("Snap").gameObject.SetActive(false);
            }

            // 슬롯 스냅 이미지 초기화
            mSkillSlots[slot_index].transform.Find("Snap").GetComponent<Image>().sprite = null;
            // 이름은 드래그 중인 스킬 이름을 기준으로 해야함 아이콘 보고 같은 놈으로 착각 가능성이 있으니
            PlayerManager.getInstance().mSkillManager.SkillSlots.Remove(name);

			// 메인 스킬 버튼에서 스킬 장착 해제 처리
			MainUISkillBtn[slot_index].SetSkill("#blank");

			// 저장된 스킬 장착 슬롯 정보 수정
			SaveDataManager.instance.SetSkillSlot(slot_index, "#blank");
		}

        // 슬롯 Choice 오브젝트가 켜져있으면
        if (mSkillSlots[mSkillAddByClick].transform.Find("Choice").gameObject.activeInHierarchy == true)
        {
            // 슬롯 오브젝트 Choice 꺼주기
            mSkillSlots[mSkillAddByClick].transform.Find("Choice").gameObject.SetActive(false);
        }

        // 슬롯 Snap 오브젝트가 꺼져있으면
        if (mSkillSlots[mSkillAddByClick].transform.Find("Snap").gameObject.activeInHierarchy == false)
        {
            // 슬롯 스냅 오브젝트 켜주기
            mSkillSlots[mSkillAddByClick].transform.Find("Snap").gameObject.SetActive(true);
        }

        // 해당 슬롯 인덱스에 스킬 아이콘 넣어주기
        mSkillSlots[mSkillAddByClick].transform.Find("Snap").GetComponent<Image>().sprite = icon;
        // 이름은 드래그 중인 스킬 이름을 기준으로 해야함 아이콘 보고 같은 놈으로 착각 가능성이 있으니
        PlayerManager.getInstance().mSkillManager.SkillSlots.Add(name, mSkillAddByClick);

		// 스킬 UI 스킬 슬롯 수정
		MainUISkillBtn[mSkillAddByClick].SetSkill(SkillExtensionSetCheck(name));

		// 저장된 스킬 장착 슬롯 정보 수정
		SaveDataManager.instance.SetSkillSlot(mSkillAddByClick, name);

		// 클릭 셋팅중인 슬롯 초기화
		mSkillAddByClick = -1;
    }

    // 드래그로 슬롯에 스킬 추가시, 스킬 스냅에 아이콘 넣어주기
    public void SetDragInSkillSlot(Sprite icon, string name)
    {
        // 추가하는 스킬이 이미 들어가 있는지 확인
        if (PlayerManager.getInstance().mSkillManager.SkillSlots.ContainsValue(mSnapIndex))
        {
            // 스킬 이름 받아오기
            string skillName = PlayerManager.getInstance().mSkillManager.SkillSlots.FirstOrDefault(x => x.Value == mSnapIndex).Key;
            // 들어가 있는 스킬 지워주기
            PlayerManager.getInstance().mSkillManager.SkillSlots.Remove(skillName);

			// 스킬 확장 체크 Remove
			SkillExtensionPopCheck(skillName);
		}

        // 스킬 이름이 스킬 매니저 스킬 리스트에 있는지 체크
        if (PlayerManager.getInstance().mSkillManager.SkillSlots.ContainsKey(name))
        {
            // 해당 슬롯 인덱스 찾기
            int slot_index = PlayerManager.getInstance().mSkillManager.SkillSlots[name];

            // 슬롯 Snap 오브젝트 켜져있으면
            if (mSkillSlots[slot_index].transform.Find("Snap").gameObject.activeInHierarchy == true)
            {
                // 슬롯 스냅 오브젝트 꺼주기
                mSkillSlots[slot_index].transform.Find("Snap").gameObject.SetActive(false);
            }

            // 슬롯 스냅 이미지 초기화
            mSkillSlots[slot_index].transform.Find("Snap").GetComponent<Image>().sprite = null;
            // 이름은 드래그 중인 스킬 이름을 기준으로 해야함 아이콘 보고 같은 놈으로 착각 가능성이 있으니
            PlayerManager.getInstance().mSkillManager.SkillSlots.Remove(name);

			// 메인 스킬 버튼에서 스킬 장착 해제 처리
			MainUISkillBtn[slot_index].SetSkill("#blank");

			// 저장된 스킬 장착 슬롯 정보 수정
			SaveDataManager.instance.SetSkillSlot(slot_index, "#blank");
		}

        // 슬롯 Choice 오브젝트가 켜져있으면
        if (mSkillSlots[mSnapIndex].transform.Find("Choice").gameObject.activeInHierarchy == true)
        {
            // 슬롯 오브젝트 Choice 꺼주기
            mSkillSlots[mSnapIndex].transform.Find("Choice").gameObject.SetActive(false);
        }

        // 슬롯 Snap 오브젝트가 꺼져있으면
        if (mSkillSlots[mSnapIndex].transform.Find("Snap").gameObject.activeInHierarchy == false)
        {
            // 슬롯 스냅 오브젝트 켜주기
            mSkillSlots[mSnapIndex].transform.Find("Snap").gameObject.SetActive(true);
        }

        // 해당 슬롯 인덱스에 스킬 아이콘 넣어주기
        mSkillSlots[mSnapIndex].transform.Find("Snap").GetComponent<Image>().sprite = icon;
        // 이름은 드래그 중인 스킬 이름을 기준으로 해야함 아이콘 보고 같은 놈으로 착각 가능성이 있으니
        PlayerManager.getInstance().mSkillManager.SkillSlots.Add(name, mSnapIndex);

		// 스킬 UI 스킬 슬롯 수정
		MainUISkillBtn[mSnapIndex].SetSkill(SkillExtensionSetCheck(name));

		// 저장된 스킬 장착 슬롯 정보 수정
		SaveDataManager.instance.SetSkillSlot(mSnapIndex, name);

		// 스냅 인덱스 초기화
		mSnapIndex = -1;
    }

    // 스킬트리 UI 전체 리프레시하는 함수
    public void RefreshAllUI()
    {
        // 스킬포인트 Text 갱신
        mSkillPointText.text = string.Format("{0}", PlayerManager.getInstance().mSkillManager.SkillPoint);

        // 스킬창 스킬 레벨들 초기화
        for (int i = 0; i < mSkillTreeInfos.Count; i++)
        {
            // 레벨 렌더 초기화
            mSkillTreeInfos[i].Refresh();
        }
    }

    // 디테일 툴팁 보여주기, SkillTreeInfo.cs에서 호출
    public void ShowDetail(string SkillName)
    {
        // 디테일 Icon Sprite 가져오기
        mSkillDetail_Icon.sprite = PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].Icon;
        
        // 현재 스킬 레벨
        int currentSkillLevel = PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName);

        // 현재 스킬 레벨이 0보다 크면
        if (currentSkillLevel > (int)0)
        {
            // 회색화 해제
            mSkillDetail_Icon.material = null;
        }
        else
        {
            // 회색화 적용
            mSkillDetail_Icon.material = mSkillDetail_GrayScale;
        }

        // 현재 스킬 레벨이 요구하는 스킬 레벨보다 크면
        if (currentSkillLevel > PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName, true))
        {
            // 초록색으로 표시
            mSkillDetail_Level.color = new Color(0.078431375f, 0.9019608f, 0.15686275f);
        }
        else
        {
            // Orange is shown when the current level is not above the value GetSkillLevel returns
            // with true.
            mSkillDetail_Level.color = new Color(0.8352941f, 0.5176471f, 0.101960786f);
        }

        // 레벨 표시
        mSkillDetail_Level.text = string.Format("{0}", currentSkillLevel);


        // 스킬 레벨업 버튼 이벤트 리스너 초기화
        mSkillDetail_Btn_Plus.onClick.RemoveAllListeners();
        // 스킬 레벨업 버튼 이벤트 리스너 등록
        mSkillDetail_Btn_Plus.onClick.AddListener(() =>
        {
            // 사운드
            SoundManager.instance.PlayDefaultBtnSound();

            // 스킬포인트 남아 있는지 체크
            if (PlayerManager.getInstance().mSkillManager.SkillPoint > (int)0)
            {
                // 현재 스킬 레벨이 최대 레벨인지 체크
                if (PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName, true) < PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].MaxLevel)
                {
                    // 스킬 레벨업 시키기
                    PlayerManager.getInstance().mSkillManager.AddSkillLevel(SkillName, 1);

                    // 스킬포인트 -1
                    PlayerManager.getInstance().mSkillManager.SkillPoint--;

                    // 스킬포인트 저장
                    SaveDataManager.instance.SetSkillPoint();

                    // 레벨에 변화 수치 초기화
                    mSkillDetail_Level.text = string.Format("{0}", PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName));

                    // 레벨업 상태에 의해 회색화 해제
                    mSkillDetail_Icon.material = null;


                    // 스킬트리창 초기화 진행
                    RefreshAllUI();


                    // 설명창 초기화
                    int level = PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName);
                    // The description is built from the new level, so the values shown match the
                    // level just bought.
                    string description = PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].Description;
                    description = DescriptionExtendCheck(PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName], description, level);
                    mSkillDetail_Description.text = description;
                }
            }
        });

        // 스킬포인트 남아 있는지 체크
        if (PlayerManager.getInstance().mSkillManager.SkillPoint > (int)0)
        {
            // 현재 스킬 레벨이 최대 레벨인지 체크
            if (PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName, true) < PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].MaxLevel)
            {
                // 레벨 제한 체크
                if (PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].RequireLevel <= PlayerManager.getInstance().GetLevel())
                {
                    // 스킬 선 조건 스킬 이름 받아오기
                    string preSkillName = PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].Prerequisite;
                    // 스킬 선 조건 스킬 레벨 받아오기
                    int preSkillLevel = PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].Prerequisite_Level;

                    // 스킬 선 조건 스킬이 없으면
                    if (preSkillName.Length == 0)
                    {
                        // 레벨 업 버튼 켜주기
                        mSkillDetail_Btn_Plus.gameObject.SetActive(true);
                    }
                    else
                    {
                        // The prerequisite is compared at the level GetSkillLevel returns with
                        // true, the same form used for the max level check.
                        if (PlayerManager.getInstance().mSkillManager.GetSkillLevel(preSkillName, true) >= preSkillLevel)
                        {
                            // 레벨 업 버튼 켜주기
                            mSkillDetail_Btn_Plus.gameObject.SetActive(true);
                        }
                        else
                        {
                            // 레벨 업 버튼 꺼주기
                            mSkillDetail_Btn_Plus.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    // 레벨 업 버튼 꺼주기
                    mSkillDetail_Btn_Plus.gameObject.SetActive(false);
                }
            }
            else
            {
                // 레벨 업 버튼 꺼주기
                mSkillDetail_Btn_Plus.gameObject.SetActive(false);
            }
        }
        else
        {
            // 레벨 업 버튼 꺼주기
            mSkillDetail_Btn_Plus.gameObject.SetActive(false);
        }

        // 설명창 초기화
        string des = PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].Description;
        // Uses the level read on entry. A level of 0 is shown with its requirements and with level
        // 1 values.
        des = DescriptionExtendCheck(PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName], des, currentSkillLevel);
        mSkillDetail_Description.text = des;

        // 스킬 디테일 창 비활성화중이면
        if (mSkillDetail_Frame.activeInHierarchy == false)
        {
            // 스킬 디테일 창 활성화 시키기
            mSkillDetail_Frame.SetActive(true);
        }

        // 스킬 디테일 창 닫기 버튼 이벤트 리스너 초기화
        mSkillDetail_Btn_Close.onClick.RemoveAllListeners();
        // 스킬 디테일 창 닫기 버튼 이벤트 리스너 등록
        mSkillDetail_Btn_Close.onClick.AddListener(() =>
        {
            // 사운드
            SoundManager.instance.PlayDefaultBtnSound();

            // 스킬 디테일 창 활성화중이면
            if (mSkillDetail_Frame.activeInHierarchy == true)
            {
                // 비활성화 시키기
                mSkillDetail_Frame.SetActive(false);
            }
        });
    }

    // 스킬창 확장할 스킬들 오버라이드 체크하는 함수
    string DescriptionExtendCheck(SkillInfo info, string descriptiontemp, int level)
    {
        // Builds the name line, then the requirement lines when the level is 0, then a blank line,
        // then the description with its values filled in.
        StringBuilder description = new StringBuilder();

        // Counts loop passes only, not a position in the string.
        int index = 0;
        // 스킬 이름 추가
        string SkillName = info.mVisualizeName;
        description.Append(SkillName);
        // 스킬 타입 추가
        if (info.SkillType == SKILLTYPE.SKILLTYPE_ALWAYSPASSIVE)
        {
            // Marks skills of type SKILLTYPE_ALWAYSPASSIVE as passive after the name.
            description.Append("(패시브)");
        }
        description.AppendLine();

        // 현재 레벨이 0이면
        if (level == 0)
        {
            // 플레이어 레벨 조건 있으면
            if (info.RequireLevel > 0)
            {
                description.Append(string.Format("<color=\"#CC0000FF\">플레이어 레벨 {0}이상 필요.</color>", info.RequireLevel));
                description.AppendLine();
            }
            if (info.Prerequisite.Length > 0)
            {
                // The prerequisite's display name comes from SkillInfoList, so the prerequisite
                // key must be in that list.
                string preSkillName = PlayerManager.getInstance().mSkillManager.SkillInfoList[info.Prerequisite].mVisualizeName;
                int preSkillLevel = info.Prerequisite_Level;
                description.Append(string.Format("<color=\"#CC0000FF\">{0} {1}레벨 이상 필요.</color>", preSkillName, preSkillLevel));
                description.AppendLine();
            }

            // 0일때 Description템플릿 레벨 1상태로 데이터 표현
            level = 1;
        }

        // 설명 추가
        description.AppendLine();
        
        // 설명 수치 고정형 전환
        while(true)
        {
            index++;

            // index error 체크
            if(index > 100)
            {
                break;
            }

            // Text before each "#" is copied unchanged and the token is replaced with its computed
            // value; after the last token, the rest of the text is appended as is and the loop
            // ends.
            if (descriptiontemp.IndexOf("#") != -1)
            {
                int findIndex = descriptiontemp.IndexOf("#");
                // 찾은지점 이전 문구 까지 넣어줌
                description.Append(descriptiontemp.Substring(0, findIndex));

                // 찾은지점 이후 문구
                descriptiontemp = descriptiontemp.Substring(findIndex + 2);

                // 첫 ] 찾기
                findIndex = descriptiontemp.IndexOf("]");
                // 시작 값, 증감 값으로 나누기
                string[] point = descriptiontemp.Substring(0, findIndex).Split(',');
                // 시작 값
                float startNum = float.Parse(point[0]);
                // 증감 값
                float addNum = float.Parse(point[1]);
                // Each "#[start,step]" token in a description becomes start + step * (level - 1);
                // for example "#[10,5]" shows 20 at level 3. The token is "#", one skipped
                // character, then the two numbers and a closing "]".
                float result = startNum + addNum * (level - 1);

                // 찾은지점 이후 문구
                descriptiontemp = descriptiontemp.Substring(findIndex + 1);

                // 데이터 넣어주기
                description.Append(result);
            }
            else
            {
                description.Append(descriptiontemp);
                break;
            }
        }

        return description.ToString();
    }

    /// <summary>
    /// Returns the name the main skill button should load. Equipping "Visionmissile" while
    /// "Explosivevisionmissile" is already in a slot gives "Visionbow". Equipping
    /// "Explosivevisionmissile" switches an equipped "Visionmissile" button to "Visionbow" in place
    /// and returns the name unchanged.
    /// </summary>
    string SkillExtensionSetCheck(string name)
    {
		// 비전미사일
		if (name.CompareTo("Visionmissile") == 0)
		{
			// 폭발 비전미사일 장착여부 체크
			if (PlayerManager.getInstance().mSkillManager.SkillSlots.ContainsKey("Explosivevisionmissile") == true)
			{
				// Only the button's name changes; SkillSlots and the save data keep
				// "Visionmissile".
				name = "Visionbow";
			}
		}
		// 폭발 비전미사일
		else if (name.CompareTo("Explosivevisionmissile") == 0)
		{
			// 비전 미사일 장착여부 체크
			for (int i = 0; i < MainUISkillBtn.Length; ++i)
			{
				// 해당 스킬 찾기
				if (MainUISkillBtn[i].mSkillPrefab != null && MainUISkillBtn[i].mSkillPrefab.mSkillInfo.SkillName.CompareTo("Visionmissile") == 0)
				{
					// 장착되어 있다면
					if (MainUISkillBtn[i].mSkillPrefab.name.CompareTo("Visionmissile") == 0)
					{
						MainUISkillBtn[i].SetSkill("Visionbow");
					}

					// Only the first button holding the Visionmissile skill is checked.
					break;
				}
			}
		}

		return name;
    }

	/// <summary>
	/// The reverse of SkillExtensionSetCheck: once "Explosivevisionmissile" leaves the slots, a
	/// button showing "Visionbow" goes back to "Visionmissile". The argument is returned unchanged.
	/// </summary>
	string SkillExtensionPopCheck(string name)
	{
		// 폭발 비전미사일
		if (name.CompareTo("Explosivevisionmissile") == 0)
		{
			// 비전 미사일 장착여부 체크
			for (int i = 0; i < MainUISkillBtn.Length; ++i)
			{
				// 해당 스킬 찾기
				if (MainUISkillBtn[i].mSkillPrefab != null && MainUISkillBtn[i].mSkillPrefab.mSkillInfo.SkillName.CompareTo("Visionmissile") == 0)
				{
					// 장착되어 있다면
					if (MainUISkillBtn[i].mSkillPrefab.name.CompareTo("Visionbow") == 0)
					{
						MainUISkillBtn[i].SetSkill("Visionmissile");
					}

					break;
				}
			}
		}

		return name;
	}
}
