/*
 * Pause menu panel. Start attaches a handler to each button, and every handler except exit plays
 * the default button sound and asks MainSystem to open the matching screen. Resuming clears
 * MainSystem's GamePaused flag and hides this panel. Exiting asks for confirmation first.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseUIManager : MonoBehaviour
{
	public Button Btn_StoryBook;
    public Button Btn_Recall;
    public Button Btn_Status;
    public Button Btn_Inventory;
    public Button Btn_SkillTree;
    public Button Btn_Shop;
    public Button Btn_Setting;
    public Button Btn_Exit;
    public Button Btn_ResumeGame;
    // Use this for initialization
    void Start()
    {
        // Listeners are added once in Start, so every button must be assigned in the Inspector or
        // this throws.
        Btn_StoryBook.onClick.AddListener(OnStoryBook);
        Btn_Recall.onClick.AddListener(OnRecall);
        Btn_Status.onClick.AddListener(OnStatus);
        Btn_Inventory.onClick.AddListener(OnInventory);
        Btn_SkillTree.onClick.AddListener(OnSkillTree);
        Btn_ResumeGame.onClick.AddListener(OnResumeGame);
        Btn_Shop.onClick.AddListener(OnCashShop);
        Btn_Setting.onClick.AddListener(OnSetting);
        Btn_Exit.onClick.AddListener(OnExit);
    }
	
	// Update is called once per frame
	void Update()
    {
    }

	void OnStoryBook()
	{
		SoundManager.instance.PlayDefaultBtnSound();
		MainSystem.instance.OnStoryBookUI();
	}
    void OnStatus()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        MainSystem.instance.OnStatusUI();
    }
    void OnRecall()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        MainSystem.instance.OnRecallUI();
    }
    void OnInventory()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        MainSystem.instance.OnInventoryUI();
    }
    void OnSkillTree()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        MainSystem.instance.OnSkillTreeUI();
    }
    void OnCashShop()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        MainSystem.instance.OnCashShopUI();
    }
    void OnSetting()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        MainSystem.instance.OnSettingUI();
    }

    public void OnExit()
    {
        // Two-button popup: the first callback quits the application, and the second is empty, so
        // declining changes nothing here. Unlike the other handlers, no button sound is played.
        DefaultPopupManager.instance.ShowPopup_Btn2Style("게임을 종료하시겠습니까?",
           () =>
           {
               Application.Quit();
           },
           () =>
           {

           }
       );
    }

    public void OnResumeGame()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        // Clears the pause flag in MainSystem, then hides this panel's own game object.
        MainSystem.instance.GamePaused = false;
        this.gameObject.SetActive(false);
    }
}
