/*
 * Drives the training area. While it runs, the player object is kept hidden and the main UI
 * disabled, and every 60 seconds the player gains EarnEXP and pays CostGold times their level.
 * Update also writes the elapsed minutes, the gold spent and the experience gained (as a fraction
 * of a level) to mText. Leaving, by button or when gold can't cover a minute, goes through Leave
 * back to the last town. OnDisable then restores the player and the main UI unless the application
 * is quitting.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class TraningSchool : MonoBehaviour {
	[Tooltip("1분당 획득 경험치")]
    public ObscuredDouble EarnEXP;
	[Tooltip("1분당 소모 골드")]
    public ObscuredDouble CostGold;
	
    public Text mText;
	public Button mBtn_Close;

	/// <summary>
	/// Set on quit so that OnDisable skips restoring the player and main UI during shutdown.
	/// </summary>
	private bool isApplicationQuit = false;

	public void OnApplicationQuit() {
		isApplicationQuit = true;
	}
	

	public void OnDisable() {
		if (!isApplicationQuit) {
			if (PlayerManager.getInstance() != null) {
				PlayerManager.getInstance().gameObject.SetActive(true);
			}
			MainSystem.instance.MainUI.enabled = true;
		}
	}

	void Awake() {
		for (int i = 0; i < ExitAudio.Length; i++) {
			SoundManager.instance.AddSFXSoundPool(ExitAudio[i], 1);
		}
		isApplicationQuit = false;
	}


    // Use this for initialization
    void Start () {
		isLeave = false;

		if (PlayerManager.getInstance() != null) {
			PlayerManager.getInstance().gameObject.SetActive(false);
		}
			
		MainSystem.instance.MainUI.enabled = false;

		EXPElapsedTime = 0;
		CostElapsedTime = 0;
		TotalEarnEXP = 0;
		TotalSpendGold = 0;
		ElapsedTime = 0;

		mBtn_Close.onClick.AddListener(Leave);

		// Progress through the current level, current over next experience. It is the baseline
		// that TotalEarnEXP is measured from.
		FirstEarnExp = PlayerManager.getInstance().GetCurrentExp() / PlayerManager.getInstance().GetNextExp();
    }

    const float EXPDelay = 60f;
    const float CostDelay = 60f;
    float EXPElapsedTime;
    float CostElapsedTime;
	double FirstEarnExp;
	double TotalEarnEXP;
	double TotalSpendGold;
	float ElapsedTime;
    int ElapsedMIN;

	bool isLeave;
	public AudioClip[] ExitAudio;
    // Update is called once per frame
    void Update()
    {
		if (PlayerManager.getInstance() != null) {
			if (PlayerManager.getInstance().gameObject.activeInHierarchy) {
				PlayerManager.getInstance().gameObject.SetActive(false);
			}
		} else {
			return;
		}

		// Leaves once gold drops below one minute's fee. isLeave then makes later frames return
		// early, so Leave runs once and no more fees are charged.
		if (!isLeave && PlayerManager.getInstance().Gold < CostGold * (int)PlayerManager.getInstance().GetLevel()) {
			Leave();
		} else {
			if (isLeave) {
				return;
			}
		}


		EXPElapsedTime += Time.deltaTime;
        if (EXPElapsedTime >= EXPDelay) {
            // When AddExp returns true, the rest of the old level is counted and the baseline
            // reset to 0, then progress into the new level is added below. Example: baseline 0.8,
            // then new progress 0.1 gives 0.2 + 0.1 = 0.3.
            if (PlayerManager.getInstance().AddExp(EarnEXP)) {
                TotalEarnEXP += (1 - FirstEarnExp);
                FirstEarnExp = 0; 
            }

			double currentexp = PlayerManager.getInstance().GetCurrentExp() / PlayerManager.getInstance().GetNextExp();
			Debug.Log("currentexp : " + currentexp);
			Debug.Log("FirstEarnExp : " + FirstEarnExp);

			TotalEarnEXP += (currentexp - FirstEarnExp);
			FirstEarnExp = currentexp;

			// Subtracting the delay instead of zeroing it carries leftover time into the next
			// minute.
			EXPElapsedTime -= EXPDelay;
        }
		
        CostElapsedTime += Time.deltaTime;
        if (CostElapsedTime >= CostDelay) {
			PlayerManager.getInstance().AddGold(-CostGold * (int)PlayerManager.getInstance().GetLevel());
            TotalSpendGold += CostGold * (int)PlayerManager.getInstance().GetLevel();
            CostElapsedTime -= CostDelay;
        }

        ElapsedTime += Time.deltaTime;
        if (ElapsedTime >= 60) {
            ElapsedTime -= 60;
            ElapsedMIN++;
        }
		mText.text = string.Format("훈련시간 : {0}분\r\n골드소모 : {1}골드\r\n얻은 경험치량 : {2}%\r\n소지금액 : {3}골드" ,ElapsedMIN, TotalSpendGold, (TotalEarnEXP*100).ToString("F2"), PlayerManager.getInstance().Gold);
    }




	public void Leave() {
		if (!isLeave) {
			isLeave = true;
			SoundManager.instance.PlayDefaultBtnSound();
			SceneManager.instance.ChangeNextScene(TownManager.instance.GetLastTown(), () => {
				Vector2 pos = TownManager.instance.GetLastPos();
				PlayerManager.getInstance().transform.position = pos;
			}, () => {
				SoundManager.instance.PlaySFX(ExitAudio);
				if (PlayerManager.getInstance() != null) {
					PlayerManager.getInstance().FORCESTATE = PLAYERFORCEBEHAVIOR.NONE;
				}
			});
		}
	}
    

}
