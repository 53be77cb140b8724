/*
 * Opens the training entrance panel when a touch begins on this object's collider, and wires that
 * panel's buttons to Enter and CloseEnterCanvas. Enter checks gold, records the current position,
 * hides the panel and switches to the training map, where the player is placed at its first link
 * point.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TraningSchoolRaycaster : MonoBehaviour {
    Collider2D mCollider;
    public MapData mTraningSchoolMap;
    void Awake() {
        mCollider = GetComponent<Collider2D>();
    }

    TrainingSchoolEntranceUI EntranceUI;


    // Use this for initialization
    void Start () {
        EntranceUI = TownManager.instance.mTrainingSchoolEntranceUI.GetComponent<TrainingSchoolEntranceUI>();
        // The panel comes from TownManager, so listeners are cleared first; otherwise handlers
        // added earlier would also fire.
        EntranceUI.mEnterButton.onClick.RemoveAllListeners();
        EntranceUI.mEnterButton.onClick.AddListener(Enter);

        EntranceUI.mCloseButton.onClick.RemoveAllListeners();
        EntranceUI.mCloseButton.onClick.AddListener(CloseEnterCanvas);
    }
	
	// Update is called once per frame
	void Update () {
		if (MainSystem.instance.GamePaused) return;

		if (Input.touchCount > 0) {
			// A touch that began over a UI element blocks the world tap for the whole frame, so
			// taps on the panel don't reach the collider.
			bool isBlock = false;

			for (int i = 0; i < Input.touchCount; i++) {
				Touch t = Input.GetTouch(i);

				if (EventSystem.current.IsPointerOverGameObject(i) &&
					t.phase == TouchPhase.Began) {
					isBlock = true;
				}
			}


			if (!isBlock) {
				for (int i = 0; i < Input.touchCount; i++) {
					Touch t = Input.GetTouch(i);
					if (t.phase == TouchPhase.Began) {
						Vector2 pos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);

						if (mCollider.OverlapPoint(pos)) {
							if (EnterConditionCheck()) {
								TownManager.instance.OnTrainingSchoolEntranceUI();
								SetEnterText();
							}
						}

						// Only the first touch that began this frame is tested.
						break;
					}
				}
			}
		}
	}

    public void SetEnterText() {
        EntranceUI.DescriptionText.text = string.Format("훈련소입장\r\n1분당 경험치 획득\r\n1분당 {0}골드 소모", (int)PlayerManager.getInstance().GetLevel() * 10);
    }

    public bool EnterConditionCheck() {
        return true;
    }

    public void Enter() {
		SoundManager.instance.PlayDefaultBtnSound();
		if (PlayerManager.getInstance().Gold < (int)PlayerManager.getInstance().GetLevel() * 10) {
			InfoPopupManager.instance.EnterInfoText("보유 골드가 부족합니다.");
			return;
		}

        TownManager.instance.mTrainingSchoolEntranceUI.gameObject.SetActive(false);

		// TraningSchool.Leave reads this back through GetLastPos to put the player here again.
		TownManager.instance.SetLastPos(transform.position);
		SceneManager.instance.ChangeNextScene(mTraningSchoolMap, () => {
			Vector2 pos = mTraningSchoolMap.mLinkPointArr[0].transform.position;
			PlayerManager.getInstance().transform.position = pos;
		}, () => {
			if (PlayerManager.getInstance() != null) {
				PlayerManager.getInstance().FORCESTATE = PLAYERFORCEBEHAVIOR.NONE;
			}
		});
    }

    public void CloseEnterCanvas() {
        SoundManager.instance.PlayDefaultBtnSound();
        TownManager.instance.mTrainingSchoolEntranceUI.gameObject.SetActive(false);
    }
}
