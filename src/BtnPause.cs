using UnityEngine;
using UnityEngine.UI;

public class BtnPause : MonoBehaviour {

    private Button Btn_Pause;

    // Use this for initialization
    void Start () {
        Btn_Pause = GetComponent<Button>();
        Btn_Pause.onClick.AddListener(PauseBtnAction);
		
	}

    /// <summary>
    /// Pausing freezes every FixedUpdate that checks GamePaused; unpausing is handled elsewhere.
    /// </summary>
    private void PauseBtnAction()
    {
        // Off while a map loads or a tutorial shows (MainSystem.PauseButtonActive).
        if (!MainSystem.instance.PauseButtonActive) return;
        SoundManager.instance.PlayDefaultBtnSound();
        MainSystem.instance.GamePaused = true;
        MainSystem.instance.OnPauseUI();
    }
	
	// Update is called once per frame
	void Update () {
        // The P key triggers the same action as tapping the button.
        if (Input.GetKeyDown(KeyCode.P))
        {
            PauseBtnAction();
        }
	}
}
