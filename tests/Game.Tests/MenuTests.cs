// Through the MainSystem scene host/ builds: the pause menu and its screens
// (status, story book, settings), the tutorials, sound, the town's villagers (voices, bubble,
// animation), the shared popups, banner and fade, and the debug hooks; then the rules they rest on.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives MainSystem's pause menu and its screens, the tutorials, sound settings, villager voices,
/// popups, banner, fade and debug hooks using simulated keys, taps and button invocations. Results
/// are read from UI object states, SoundManager's audio sources, TorusPrefs and SaveDataManager.
/// Small helpers cover the shared steps: Click invokes a button and then advances one frame, Tap
/// advances four frames, OpenPause presses P, and the Popup helpers find a default popup by its
/// enum index. The tests after the rules marker run twice on one temporary data folder, the first
/// run's save being flushed by an application pause or by elapsed time, so that the second run
/// proves the state was kept.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Keys passed to SaveDataManager's tutorial get and set calls.
    /// </summary>
    const string BasicTutorial = "기본UI설명과마을사람", PauseTutorial = "일시정지메뉴설명";

    /// <summary>A run of the main scene until the player stands in the town (tutorials marked seen unless a test shows them).</summary>
    static PlayerManager Boot(string data = null, bool tutorialsSeen = true)
    {
        // With tutorialsSeen false the main scene starts bare on the given folder, so any tutorial
        // whose flag isn't saved there can appear.
        if (tutorialsSeen) return World.Boot(data);
        World.Start(GameScenes.Main, dataDir: data);
        return World.UntilPlayerInMap("player in town");
    }

    /// <summary>
    /// Each call makes a new folder, so runs share a save only when a test passes the same path to
    /// both Boots.
    /// </summary>
    static string NewData() { return Directory.CreateTempSubdirectory("gamedata").FullName; }
    /// <summary>
    /// Steps after invoking, so any screen the button opened has had a frame by the next assert.
    /// </summary>
    static void Click(Button b) { b.onClick.Invoke(); EngineHost.Step(); }
    /// <summary>
    /// Four frames after the tap let input handling and what it triggers finish.
    /// </summary>
    static void Tap(Vector3 at) { Input.Tap(at); EngineHost.Step(4); }
    /// <summary>SoundManager's sources in the order it adds them: music, effects, voice.</summary>
    static AudioSource Source(int i) { return SoundManager.instance.GetComponents<AudioSource>()[i]; }
    /// <summary>
    /// Counts one-shot plays of a clip on a source. Index 1 is the effects source, which buttons,
    /// pages and footsteps use.
    /// </summary>
    static int Played(int source, string clip) { return Source(source).OneShots.Count(c => c.name == clip); }
    static PauseUIManager OpenPause()
    {
        // Uses the P key rather than the pause button. Three frames follow, and the manager is
        // returned even when the menu stayed shut, because some tests assert exactly that.
        Input.Press(KeyCode.P);
        EngineHost.Step(3);
        return MainSystem.instance.PauseUI.GetComponent<PauseUIManager>();
    }
    /// <summary>
    /// The popup list is indexed by the enum's value, so the list order must follow the enum.
    /// </summary>
    static GameObject Popup(DEFAULTPOPUP_TYPE type) { return DefaultPopupManager.instance.PopupObjects[(int)type]; }
    /// <summary>
    /// Each popup keeps its message at ResultPanel/Text and its buttons at ResultPanel/Btn_0, Btn_1
    /// and so on.
    /// </summary>
    static string PopupText(DEFAULTPOPUP_TYPE type) { return Popup(type).transform.Find("ResultPanel/Text").GetComponent<Text>().text; }
    static Button PopupButton(DEFAULTPOPUP_TYPE type, int i) { return Popup(type).transform.Find("ResultPanel/Btn_" + i).GetComponent<Button>(); }

    [Fact]
    public void The_pause_button_pauses_saves_HP_MP_SP_opens_every_screen_and_exit_asks_first()
    {
        var player = Boot();
        // HP and MP are lowered so the saved values differ from full and the check can tell them
        // apart.
        player.AddHP(-40);
        player.AddMP(-10);
        Click(EngineHost.Find("Btn_Pause").GetComponent<Button>());
        EngineHost.Step();
        var main = MainSystem.instance;
        Assert.True(main.GamePaused);
        Assert.True(main.PauseUI.gameObject.activeSelf);
        // Pausing writes current HP, MP and SP under these keys. A missing key returns -1, which
        // fails against any real value.
        Assert.Equal((double)player.CurrentHP, TorusPrefs.GetDouble("0_LastHP", -1));
        Assert.Equal((double)player.CurrentMP, TorusPrefs.GetDouble("0_LastMP", -1));
        Assert.Equal((double)player.CurrentSP, TorusPrefs.GetDouble("0_LastSP", -1));

        var pause = main.PauseUI.GetComponent<PauseUIManager>();
        Click(pause.Btn_Status); Assert.True(main.StatusUI.gameObject.activeSelf);
        Click(pause.Btn_StoryBook); Assert.True(main.StoryBookUI.gameObject.activeSelf);
        Click(pause.Btn_Inventory); Assert.True(main.InventoryUI.enabled);
        Click(pause.Btn_SkillTree); Assert.True(main.SkillTreeUI.enabled);
        Click(pause.Btn_Shop); Assert.True(main.CashShopUI.gameObject.activeSelf);
        Click(pause.Btn_Setting); Assert.True(main.SettingUI.gameObject.activeSelf);
        // Recall doesn't stack over the menu like the other screens; it replaces it.
        Click(pause.Btn_Recall);
        Assert.True(main.RecallUI.gameObject.activeSelf);
        Assert.False(main.PauseUI.gameObject.activeSelf, "recall replaces the menu");

        // The menu is opened again by key, since recall closed it.
        pause = OpenPause();
        Click(pause.Btn_ResumeGame);
        Assert.False(main.GamePaused);
        Assert.False(main.PauseUI.gameObject.activeSelf);

        pause = OpenPause();
        Click(pause.Btn_Exit);
        Assert.Equal("게임을 종료하시겠습니까?", PopupText(DEFAULTPOPUP_TYPE.버튼2개스타일));
        // In the two-button popup, Btn_1 cancels and Btn_0 confirms; cancelling only closes the
        // popup.
        Click(PopupButton(DEFAULTPOPUP_TYPE.버튼2개스타일, 1));
        Assert.False(Popup(DEFAULTPOPUP_TYPE.버튼2개스타일).activeSelf);
        Assert.False(EngineHost.QuitRequested);
        // Exit opens the same popup again, and this time it is confirmed.
        Click(pause.Btn_Exit);
        Click(PopupButton(DEFAULTPOPUP_TYPE.버튼2개스타일, 0));
        Assert.True(EngineHost.QuitRequested);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Status_shows_the_players_totals_when_opened_and_again_after_a_level_up()
    {
        var player = Boot();
        player.AddExp(30);
        var pause = OpenPause();
        Click(pause.Btn_Status);
        var status = MainSystem.instance.StatusUI.GetComponent<StatusUIManager>();
        // Carriage returns are stripped so the check holds with either line ending. 30 of 100
        // gives 30.00%.
        Assert.Equal("레벨 1\n경험치 : 30/100 (30.00%)", status.mTopText.text.Replace("\r", ""));
        // Each stat has its own precision: HP with F0, critical chance F1, STR F3 and HP recovery
        // F2.
        Assert.Contains($"최대 체력 {(double)player.TotalHP:F0}\n", status.mLeftText.text);
        Assert.Contains($"치명타확률 {(double)player.TotalCriticalChance:F1}%", status.mLeftText.text);
        Assert.Contains($"힘 {(double)player.TotalSTR:F3}\n", status.mRightText.text);
        Assert.Contains($"체력 회복량 {(double)player.TotalRecoveryHP:F2}", status.mRightText.text);

        Click(status.Btn_Close);
        Assert.False(status.gameObject.activeSelf);
        player.AddExp(100);
        // At level 2 the cut is 30 / (2 × 0.5) = 30, shown as 30.0%.
        player.TotalDEF = 30;   // DEF shows with its cut: DEF / (level × 0.5)
        // Reopening status rebuilds its text, so the level-up and the new DEF show without any
        // other refresh.
        Click(pause.Btn_Status);
        Assert.StartsWith("레벨 2", status.mTopText.text);
        Assert.Contains("방어력 30.0 (30.0%감소)", status.mRightText.text);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_story_book_opens_on_the_first_page_and_turns_only_to_unlocked_pages()
    {
        var player = Boot();
        var pause = OpenPause();
        Click(pause.Btn_StoryBook);
        var book = MainSystem.instance.StoryBookUI.GetComponent<StoryBookUIManager>();
        // Text is hidden while the opening animation plays and appears after half a second.
        Assert.False(book.mLeftText.gameObject.activeSelf, "text waits for the opening animation");
        EngineHost.RunSeconds(0.5f);
        Assert.True(book.mLeftText.gameObject.activeSelf);
        Assert.StartsWith("떠나온 아이\r\n", book.mLeftText.text);
        Assert.NotEmpty(book.mRightText.text);   // the first page runs over onto the right side

        Click(book.mNextBtn);
        Assert.StartsWith("마을의 부탁\r\n", book.mLeftText.text);
        // Turning a page plays "page" once on the effects source.
        Assert.Equal(1, Played(1, "page"));
        // With nothing further unlocked, Next leaves the page as it was.
        Click(book.mNextBtn);   // nothing else unlocked yet
        Assert.StartsWith("마을의 부탁\r\n", book.mLeftText.text);
        Click(book.mCloseBtn);

        // 100 experience at level 1 reaches level 2, which unlocks the "레벨 2 달성" page.
        player.AddExp(100);   // level 2 unlocks its page
        Click(pause.Btn_StoryBook);
        EngineHost.RunSeconds(0.5f);
        // The book reopens on the page last shown, not on the first one.
        Assert.StartsWith("마을의 부탁\r\n", book.mLeftText.text);
        // Next skips the locked "고블린 첫 조우" key and lands on the "레벨 2 달성" page, titled "첫 걸음".
        Click(book.mNextBtn);   // skips the locked "고블린 첫 조우"
        Assert.StartsWith("첫 걸음\r\n", book.mLeftText.text);
        Click(book.mPrevBtn);
        Assert.StartsWith("마을의 부탁\r\n", book.mLeftText.text);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The basic UI tutorial appears shortly after arrival and pauses the game. Each tap steps
    /// through it, its flag is saved only after the last villager text, and the first pause
    /// afterwards shows the menu tutorial.
    /// </summary>
    [Fact]
    public void The_first_start_shows_the_basic_and_villager_tutorials_then_the_first_pause_the_menu_tutorial()
    {
        Boot(tutorialsSeen: false);
        var main = MainSystem.instance;
        var tutorial = main.TutorialCanvas;
        // Not shown at once; the wait below allows up to three seconds.
        Assert.False(tutorial.gameObject.activeSelf);
        World.Until(() => tutorial.gameObject.activeSelf, 3f, "basic UI tutorial");
        EngineHost.Step();
        Assert.True(tutorial.TutorialObjects[(int)TUTORIALLIST.기본UI설명].activeSelf);
        Assert.True(main.GamePaused);

        // The first tap moves from the basic UI page to the villager explanation.
        Tap(Vector3.zero);
        Assert.False(tutorial.TutorialObjects[(int)TUTORIALLIST.기본UI설명].activeSelf);
        Assert.True(tutorial.TutorialObjects[(int)TUTORIALLIST.마을사람들설명].activeSelf);
        // Each tap advances one villager text. The flag stays unsaved until the last one is
        // dismissed, so quitting midway shows the tutorial again.
        for (int i = 0; i < tutorial.Tutorial_마을사람설명_Text.Length; i++)
        {
            Assert.Equal(tutorial.Tutorial_마을사람설명_Text[i], tutorial.m_마을사람설명Text.text);
            Assert.False(SaveDataManager.instance.GetTutorial(BasicTutorial));
            Tap(Vector3.zero);
        }
        // After the last text the canvas closes, the flag is saved, the game unpauses and the
        // pause button works again.
        Assert.False(tutorial.gameObject.activeSelf);
        Assert.True(SaveDataManager.instance.GetTutorial(BasicTutorial));
        Assert.False(main.GamePaused);
        Assert.True(main.PauseButtonActive);

        OpenPause();
        Assert.True(tutorial.TutorialObjects[(int)TUTORIALLIST.일시정지설명].activeSelf);
        for (int i = 0; i < tutorial.Tutorial_일시정지설명_Text.Length; i++)
        {
            Assert.Equal(tutorial.Tutorial_일시정지설명_Text[i], tutorial.m_일시정지설명Text.text);
            // Every step also moves the arrow, to the stored position with the same index.
            Assert.Equal(tutorial.Tutorial_일시정지설명_ArrowPos[i], tutorial.m_일시정지설명Arrow.rectTransform.anchoredPosition);
            Tap(Vector3.zero);
        }
        Assert.False(tutorial.gameObject.activeSelf);
        Assert.True(SaveDataManager.instance.GetTutorial(PauseTutorial));
        Assert.True(main.GamePaused, "the menu under the tutorial keeps the game paused");
        Assert.True(main.PauseUI.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Each sound kind has a toggle pair, index 0 on and 1 off. Turning either one on clears the
    /// other, saves the setting and sets that source's volume.
    /// </summary>
    [Fact]
    public void Settings_sound_toggles_save_and_apply_and_the_community_link_opens()
    {
        Boot();
        var pause = OpenPause();
        Click(pause.Btn_Setting);
        EngineHost.Step();
        var setting = MainSystem.instance.SettingUI.GetComponent<SettingUIManager>();
        Assert.True(setting.BGMToggles[0].isOn && !setting.BGMToggles[1].isOn);
        Assert.Equal("Client ID : " + TorusGoogleManager.instance.GetUserGUID(), setting.mClientID.text);

        // Setting index 1 is what a tap on "off" does, and it clears index 0 through the pair.
        setting.BGMToggles[1].isOn = true;   // a tap on "off"
        setting.SFXToggles[1].isOn = true;
        setting.VoiceToggles[1].isOn = true;
        Assert.False(setting.BGMToggles[0].isOn);
        Assert.False(SaveDataManager.instance.GetSetting_BGM());
        Assert.False(SaveDataManager.instance.GetSetting_SFX());
        Assert.False(SaveDataManager.instance.GetSetting_Voice());
        Assert.False(SoundManager.instance.isBGM || SoundManager.instance.isSFX || SoundManager.instance.isVoice);
        // Volumes are read by source order: music 0, effects 1, voice 2.
        Assert.Equal(0f, Source(0).volume);
        Assert.Equal(0f, Source(1).volume);
        Assert.Equal(0f, Source(2).volume);

        // Turning effects back on restores only the effects source to full volume.
        setting.SFXToggles[0].isOn = true;
        Assert.True(SaveDataManager.instance.GetSetting_SFX());
        Assert.Equal(1f, Source(1).volume);

        // The community button must open exactly one URL, and that URL is checked.
        Click(setting.mKakaoBtn);
        Assert.Equal(new[] { "https://openchat.example/o/community" }, EngineHost.OpenedURLs);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_town_music_loops_and_buttons_and_footsteps_play_on_the_effects_source()
    {
        Boot();
        Assert.Equal("브라이튼 마을", Source(0).clip.name);
        Assert.True(Source(0).isPlaying && Source(0).loop);
        Assert.Equal(1f, Source(0).volume);

        Click(EngineHost.Find("Btn_Pause").GetComponent<Button>());
        // Each button click plays "button" once on the effects source; resuming adds the second
        // play.
        Assert.Equal(1, Played(1, "button"));
        Click(MainSystem.instance.PauseUI.GetComponent<PauseUIManager>().Btn_ResumeGame);
        Assert.Equal(2, Played(1, "button"));

        Input.Hold(KeyCode.D);
        // Footstep clips share the "footstep_" prefix; any of them counts.
        World.Until(() => Source(1).OneShots.Any(c => c.name.StartsWith("footstep_")), 3f, "a footstep");
        Input.Release(KeyCode.D);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_town_villagers_speak_when_tapped_or_neared_show_a_bubble_and_animate()
    {
        var player = Boot();
        var elder = EngineHost.Find("Villager_Elder");
        var voice = SoundManager.instance.m_AudioSource_Voice;
        // The tap lands 0.8 above the elder's origin, over the villager's body.
        var tap = elder.transform.position + new Vector3(0, 0.8f, 0);
        // Three lines play in order on three taps; after that every tap repeats the last line.
        foreach (var line in new[] { "elder_0", "elder_1", "elder_2", "elder_2" })
        {
            Tap(tap);
            Assert.Equal(line, voice.clip.name);
            Assert.True(voice.isPlaying);
        }
        // Heard lines are saved as the trigger name plus the line index.
        Assert.True(SaveDataManager.instance.GetVoiceTrigger("Villager_Elder_0") && SaveDataManager.instance.GetVoiceTrigger("Villager_Elder_1"));

        var sprite = elder.transform.Find("Sprite").GetComponent<SpriteRenderer>();
        var first = sprite.sprite;
        // The sprite changes to the second frame and back within 0.6 s each.
        World.Until(() => sprite.sprite != first, 0.6f, "the next frame");
        Assert.Equal("elder_1", sprite.sprite.name);
        World.Until(() => sprite.sprite == first, 0.6f, "back to the first frame");

        var bubble = elder.transform.Find("Textbox").gameObject;
        World.Until(() => bubble.activeSelf, 300f, "the elder's bubble");   // a 1 in 5 chance every 5 to 7 s
        // The bubble text must be one of the villager's listed lines.
        Assert.Contains(bubble.GetComponentInChildren<Text>().text, elder.GetComponent<NPCtextbox>().NPC_Dialogue);
        World.Until(() => !bubble.activeSelf, 7.1f, "the bubble closing");

        var boy = EngineHost.Find("Villager_Boy").transform;
        Input.Hold(KeyCode.D);
        // Walking right brings the player near the boy, who greets by distance rather than by a
        // tap; the greeting comes within 8 units.
        World.Until(() => voice.clip.name == "boy_0", 10f, "the boy's greeting");
        Input.Release(KeyCode.D);
        Assert.True(Vector2.Distance(boy.position, player.transform.position) < 8f);
        Assert.True(SaveDataManager.instance.GetVoiceTrigger("Villager_Boy_0"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_fade_covers_a_map_change_and_popups_and_the_banner_show_what_the_game_says()
    {
        World.Start(GameScenes.Main);
        // Marking the basic tutorial seen right after start keeps it from pausing the game or
        // covering the screen.
        SaveDataManager.instance.SetTutorial(BasicTutorial);
        var loading = World.Find<LoadingDisplay>();
        // The fade reaches full black, then clears; after that the image is disabled and its alpha
        // is 0, and the game is not paused.
        World.Until(() => loading.mLoadingImage.color.a >= 1f, 3f, "screen faded to black");
        World.Until(() => !loading.mCanvas.enabled, 3f, "fade back in");
        Assert.False(loading.mLoadingImage.enabled);
        Assert.Equal(0f, loading.mLoadingImage.color.a);
        Assert.False(MainSystem.instance.GamePaused);

        var pause = OpenPause();
        Click(pause.Btn_Setting);
        EngineHost.Step();
        // The coupon button with an empty field answers with the one-button popup.
        Click(MainSystem.instance.SettingUI.GetComponent<SettingUIManager>().mCouponBtn);   // empty coupon field
        Assert.True(Popup(DEFAULTPOPUP_TYPE.버튼1개스타일).activeSelf);
        Assert.Equal("쿠폰을 입력해주세요.", PopupText(DEFAULTPOPUP_TYPE.버튼1개스타일));
        Click(PopupButton(DEFAULTPOPUP_TYPE.버튼1개스타일, 0));
        Assert.False(Popup(DEFAULTPOPUP_TYPE.버튼1개스타일).activeSelf);

        var info = InfoPopupManager.instance;
        // Two texts queue up; the second waits until the first has slid in at y 0, stayed there,
        // and left.
        info.EnterInfoText("첫 번째 알림");
        info.EnterInfoText("두 번째 알림");
        EngineHost.Step(2);
        Assert.Equal("첫 번째 알림", info.mInfoText.text);
        World.Until(() => info.mTransformObj.anchoredPosition.y == 0f, 1f, "banner in");
        EngineHost.RunSeconds(1.9f);
        Assert.Equal(0f, info.mTransformObj.anchoredPosition.y);
        World.Until(() => info.mInfoText.text == "두 번째 알림", 2f, "second banner");
        World.Until(() => info.mInfoText.text == "", 4f, "banner gone");
        // -120 is the banner's rest position off screen.
        Assert.Equal(-120f, info.mTransformObj.anchoredPosition.y);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Debug_keys_and_test_hooks_do_what_their_code_says()
    {
        var player = Boot();
        // Holding L across ten input waits, then twelve frames, leaves 50 experience.
        Input.Hold(KeyCode.L);
        for (int i = 0; i < 10; i++) Input.Wait();
        Input.Release(KeyCode.L);
        EngineHost.Step(12);
        Assert.Equal(50d, player.GetCurrentExp());

        Input.Press(KeyCode.I);
        EngineHost.Step(3);
        Assert.Equal("이것은 테스트 입니다.", InfoPopupManager.instance.mInfoText.text);

        var skills = player.mSkillManager;
        // One cooldown is set to 30 so the reset below can be seen to clear it.
        var key = skills.SkillCoolTime.Keys.First();
        skills.SkillCoolTime[key] = 30f;
        player.AddHP(-50);
        player.AddMP(-20);
        player.AddSP(-30);
        // This hook zeroes every cooldown and refills HP, MP and SP.
        MainSystem.instance.Test_ReduceAllCoolTime();
        Assert.All(skills.SkillCoolTime.Values, v => Assert.Equal(0f, v));
        Assert.Equal((double)player.TotalHP, (double)player.CurrentHP);
        Assert.Equal((double)player.TotalMP, (double)player.CurrentMP);
        Assert.Equal((double)player.TotalSP, (double)player.CurrentSP);

        int points = skills.SkillPoint;
        // This hook raises the level, gives one skill point and unlocks the level 2 story page,
        // just as a real level-up does.
        MainSystem.instance.Test_LevelUp();
        Assert.Equal(2, (int)player.GetLevel());
        Assert.Equal(points + 1, (int)skills.SkillPoint);
        Assert.True(SaveDataManager.instance.GetStoryBook("레벨 2 달성"));

        double gold = player.Gold;
        // ShowMeTheMoney adds 100000000 gold to the current amount.
        InventorySystemManager.instance.mPlayerInventory.ShowMeTheMoney();
        Assert.Equal(gold + 100000000, (double)player.Gold);
        Assert.Empty(EngineHost.Errors);
    }

    // ---- rules ----

    [Fact]
    public void Tutorials_finished_once_are_not_shown_again_on_the_next_run()
    {
        // Both runs use this folder, so the second one sees the flags the first one saved.
        string data = NewData();
        Boot(data, tutorialsSeen: false);
        var tutorial = MainSystem.instance.TutorialCanvas;
        World.Until(() => tutorial.gameObject.activeSelf, 3f, "basic UI tutorial");
        // Taps are capped at ten, so a tutorial that never closes fails the later asserts instead
        // of hanging the test.
        for (int i = 0; i < 10 && tutorial.gameObject.activeSelf; i++) Tap(Vector3.zero);
        OpenPause();
        for (int i = 0; i < 10 && tutorial.gameObject.activeSelf; i++) Tap(Vector3.zero);

        // tutorialsSeen stays false, so the flags can come only from the saved data.
        Boot(data, tutorialsSeen: false);
        // Four seconds is past the point where the basic tutorial appeared in the first run.
        EngineHost.RunSeconds(4f);
        Assert.False(MainSystem.instance.TutorialCanvas.gameObject.activeSelf);
        Assert.False(MainSystem.instance.GamePaused);
        OpenPause();
        Assert.False(MainSystem.instance.TutorialCanvas.gameObject.activeSelf);
        Assert.True(MainSystem.instance.PauseUI.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_tutorial_opening_over_the_pause_menu_leaves_the_game_paused_and_the_menu_tutorial_waits_for_the_basic_one()
    {
        Boot(tutorialsSeen: false);
        var main = MainSystem.instance;
        var pause = OpenPause();   // before the 2.8 s tutorial: no menu tutorial yet
        Assert.False(main.TutorialCanvas.gameObject.activeSelf);
        World.Until(() => main.TutorialCanvas.gameObject.activeSelf, 3f, "basic UI tutorial over the menu");
        // One more tap than there are villager texts: the first tap leaves the basic UI page.
        for (int i = 0; i <= main.TutorialCanvas.Tutorial_마을사람설명_Text.Length; i++) Tap(Vector3.zero);
        Assert.True(SaveDataManager.instance.GetTutorial(BasicTutorial));
        Assert.True(main.GamePaused, "still in the menu");
        Click(pause.Btn_ResumeGame);
        Assert.False(main.GamePaused);
        // The menu tutorial waited for the basic one and shows on the next pause.
        OpenPause();
        Assert.True(main.TutorialCanvas.TutorialObjects[(int)TUTORIALLIST.일시정지설명].activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_pause_button_is_off_while_a_map_loads_and_while_a_tutorial_shows()
    {
        World.Start(GameScenes.Main);
        // During the first map load, P doesn't open the menu.
        World.Until(() => MainSystem.instance.ChangingMap, 2f, "the first map load");
        OpenPause();
        Assert.False(MainSystem.instance.PauseUI.gameObject.activeSelf);
        World.Until(() => MainSystem.instance.TutorialCanvas.gameObject.activeSelf, 4f, "basic UI tutorial");
        // While a tutorial shows, the pause button is ignored too.
        Click(EngineHost.Find("Btn_Pause").GetComponent<Button>());
        Assert.False(MainSystem.instance.PauseUI.gameObject.activeSelf);
        for (int i = 0; i < 10 && MainSystem.instance.TutorialCanvas.gameObject.activeSelf; i++) Tap(Vector3.zero);
        OpenPause();
        Assert.True(MainSystem.instance.PauseUI.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Sound_settings_are_saved_and_applied_on_the_next_run()
    {
        string data = NewData();
        Boot(data);
        Click(OpenPause().Btn_Setting);
        EngineHost.Step();
        var setting = MainSystem.instance.SettingUI.GetComponent<SettingUIManager>();
        setting.BGMToggles[1].isOn = true;
        setting.VoiceToggles[1].isOn = true;
        // Going to the background flushes the settings to the folder.
        EngineHost.SendApplicationPause(true);

        Boot(data);
        // The next run still loads the town music, but at volume 0. Effects stay at 1 and voice at
        // 0, as saved.
        Assert.Equal("브라이튼 마을", Source(0).clip.name);
        Assert.Equal(0f, Source(0).volume);
        Assert.Equal(1f, Source(1).volume);
        Assert.Equal(0f, Source(2).volume);
        Click(OpenPause().Btn_Setting);
        EngineHost.Step();
        setting = MainSystem.instance.SettingUI.GetComponent<SettingUIManager>();
        Assert.True(setting.BGMToggles[1].isOn && !setting.BGMToggles[0].isOn);
        Assert.True(setting.SFXToggles[0].isOn);
        // Turning music back on applies at once and is saved.
        setting.BGMToggles[0].isOn = true;
        Assert.Equal(1f, Source(0).volume);
        Assert.True(SaveDataManager.instance.GetSetting_BGM());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void An_effect_plays_at_most_five_times_at_once_until_its_clip_has_run()
    {
        Boot();
        var btn = EngineHost.Find("Btn_Pause").GetComponent<Button>();
        // Six clicks in one frame play the clip only five times.
        for (int i = 0; i < 6; i++) btn.onClick.Invoke();
        Assert.Equal(5, Played(1, "button"));
        // After 1.1 s the earlier plays have run, so a new click plays again and the count reaches
        // 6.
        EngineHost.RunSeconds(1.1f);
        btn.onClick.Invoke();
        Assert.Equal(6, Played(1, "button"));
    }

    [Fact]
    public void The_story_book_holds_every_story_key_in_file_order_and_reaches_the_last_page()
    {
        Boot();
        SaveDataManager.instance.SetStoryBook("해왕신넵투누스 처치");
        Click(OpenPause().Btn_StoryBook);
        var book = MainSystem.instance.StoryBookUI.GetComponent<StoryBookUIManager>();
        var keys = new[] { "기본1", "기본2", "고블린 첫 조우", "레벨 2 달성", "고블린 버키 처치", "던켈던전 첫진입", "고블린 중대장 더키 처치",
            "스켈레톤 투사 고든 처치", "영혼의 인도자 멜몽크 처치", "레벨 12 달성", "크림슨데블 처치", "겔두라스 처치", "해변 첫진입",
            "나가 사령관 브로울러 처치후", "난도질검귀 처치", "백발백중명궁 처치", "붉은날검객 처치", "해왕신넵투누스 처치" };
        // The page index map runs 0 to n-1 over the keys in this order, the same order as the
        // story file.
        Assert.Equal(keys, Enumerable.Range(0, book.mStoryBookPageIndexDic.Count).Select(i => book.mStoryBookPageIndexDic[i]));
        // From the first page, Next goes to 기본2 and then skips every locked key to the last one
        // unlocked above.
        Click(book.mNextBtn);
        Click(book.mNextBtn);
        Assert.StartsWith("바다의 왕\r\n", book.mLeftText.text);
        Assert.EndsWith("모험은 계속된다.", book.mLeftText.text.TrimEnd());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Villager_lines_heard_once_stay_heard_and_taps_over_the_UI_or_while_paused_are_ignored()
    {
        string data = NewData();
        Boot(data);
        var tap = EngineHost.Find("Villager_Elder").transform.position + new Vector3(0, 0.8f, 0);
        var voice = SoundManager.instance.m_AudioSource_Voice;
        Tap(tap);
        Assert.Equal("elder_0", voice.clip.name);
        // Flushes the save, so the elder's first line is kept as heard.
        EngineHost.SendApplicationPause(true);

        Boot(data);
        voice = SoundManager.instance.m_AudioSource_Voice;
        // Marks the pointer as over the UI. The finally restores it, so later taps in this test
        // aren't swallowed.
        UnityEngine.EventSystems.EventSystem.PointerOverUI = true;
        try { Tap(tap); } finally { UnityEngine.EventSystems.EventSystem.PointerOverUI = false; }
        // The new run's voice source has no clip, so null shows the tap was ignored.
        Assert.Null(voice.clip);
        OpenPause();
        Tap(tap);
        Assert.Null(voice.clip);
        Click(MainSystem.instance.PauseUI.GetComponent<PauseUIManager>().Btn_ResumeGame);
        Tap(tap);
        Assert.Equal("elder_1", voice.clip.name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Opening_voices_play_in_order_then_repeats_and_a_kill_voice_plays_once_per_object_but_not_on_a_map_change()
    {
        Boot();
        var voice = SoundManager.instance.m_AudioSource_Voice;
        // The flags combine, so the object speaks both when activated and when triggered from
        // outside.
        GameObject shop = Voiced("ShopVoice", VOICETRIGGERTYPE.열릴때 | VOICETRIGGERTYPE.외부트리거, "elder_0", "elder_1", "elder_2");
        foreach (var line in new[] { "elder_0", "elder_1", "elder_2" })
        {
            // Each activation plays the next line in order.
            shop.SetActive(true);
            Assert.Equal(line, voice.clip.name);
            shop.SetActive(false);
        }
        // Clearing the clip makes sure the line checked below came from the external trigger.
        voice.clip = null;
        shop.GetComponent<VoiceTrigger>().ExternalTriggerPlay();
        // With all trigger lines used up, the repeat line plays.
        Assert.Equal("elder_2", voice.clip.name);

        // A kill voice plays when its object is deactivated, and only once: two cycles give one
        // "boy_0" and save KillVoice_0.
        var first = Voiced("KillVoice", VOICETRIGGERTYPE.처치했을때, "boy_0", "boy_1");
        first.SetActive(true);
        first.SetActive(false);
        first.SetActive(true);
        first.SetActive(false);
        Assert.Equal(1, Played(1, "boy_0"));
        Assert.True(SaveDataManager.instance.GetVoiceTrigger("KillVoice_0"));
        var second = Voiced("KillVoice", VOICETRIGGERTYPE.처치했을때, "boy_0", "boy_1");
        second.SetActive(true);
        // A deactivation during a map change plays nothing, so objects cleared out by the map swap
        // stay silent.
        MainSystem.instance.ChangingMap = true;
        second.SetActive(false);
        Assert.Equal(0, Played(1, "boy_1"));
        MainSystem.instance.ChangingMap = false;
        second.SetActive(true);
        second.SetActive(false);
        Assert.Equal(1, Played(1, "boy_1"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>An inactive object with a VoiceTrigger whose last clip is its repeat line.</summary>
    static GameObject Voiced(string name, VOICETRIGGERTYPE type, params string[] clips)
    {
        // The object is created inactive, so the test's first SetActive(true) counts as its
        // opening.
        GameObject go = null;
        EngineHost.Build(() =>
        {
            go = GameScenes.Obj(name, null, false);
            var v = go.AddComponent<VoiceTrigger>();
            v.mTriggerName = name;
            v.mType = type;
            // Clips are loaded by name from Sounds/Voice.
            var c = clips.Select(n => Resources.Load<AudioClip>("Sounds/Voice/" + n)).ToArray();
            // All clips but the last become the trigger lines, and the last one is the only repeat
            // line.
            v.mTriggerAudioClips = c.Take(c.Length - 1).ToArray();
            v.mRepeatAudioClips = c.Skip(c.Length - 1).ToArray();
        });
        return go;
    }
}
