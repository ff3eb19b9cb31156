// Sign up, sign in, migration and the home screen.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

#pragma warning disable xUnit1013 // public flow helpers (SignUpToHome...) for the other areas' tests
public class HomeTests
{
    public const string Panels = "UI Root/Canvas/layer_panel/", Dialogs = "UI Root/Canvas/layer_dialog/";
    public const string Title = Panels + "UIStartUpPanel(Clone)/", CharaList = Panels + "UICharaListPanel(Clone)/", Home = Panels + "UIHomePanel(Clone)/";
    public const string Prompt = Dialogs + "UIUserInfoPromptDlg(Clone)/Frame/";

    // From a launched new device: title start → terms → character wheel → name and birthday → home.
    // Leaves home with the first-login voice played and (dismissTutorial) the Home tutorial page closed.
    public static void SignUpToHome(GameRun g, string name = "マネージャー", int chara = 2, string birthday = "1990/04/01", bool dismissTutorial = true)
    {
        g.WaitFor("StartBtn", 120);
        g.Do("click " + Title + "StartBtn");
        g.WaitFor("UITermsDlg(Clone)");
        g.Do("click " + Dialogs + "UITermsDlg(Clone)/Frame/OkButton");
        ChooseCharacter(g, chara);
        g.Do("click " + CharaList + "container_footer/btn_ok");
        g.WaitFor("UIUserInfoPromptDlg(Clone)");
        FillPrompt(g, name, birthday);
        g.WaitFor("UIHomePanel(Clone)");
        if (dismissTutorial) CloseTutorials(g);
        g.Do("wait 1.5"); // the login voice
        if (dismissTutorial) CloseTutorials(g);
    }

    // A new device signed up and on home (see SignUpToHome).
    public static GameRun AtHome(string name = "マネージャー", int chara = 2)
    {
        var g = new GameRun();
        SignUpToHome(g, name, chara);
        return g;
    }

    // The next launch of this device: title start → home; returns `show` there.
    public static string SignInToHome(GameRun g)
    {
        g.Relaunch();
        g.WaitFor("StartBtn", 120);
        g.Do("click " + Title + "StartBtn");
        return g.WaitFor("UIHomePanel(Clone)");
    }

    // Clicks `path`, waits for `panel` in `show`, closes the tutorial pages of a first visit; returns `show` a second later.
    public static string OpenPanel(GameRun g, string path, string panel, double seconds = 30)
    {
        g.Do("click " + path);
        g.WaitFor(panel, seconds);
        CloseTutorials(g);
        g.Do("wait 1");
        return g.Show();
    }

    // Closes the tutorial pages shown (a section's first visit).
    public static void CloseTutorials(GameRun g)
    {
        for (int i = 0; i < 8 && g.Show().Contains("TutorialDIalog(Clone)"); i++) { g.Do("click " + Dialogs + "TutorialDIalog(Clone)/TutorialBtnImg"); g.Do("wait 0.5"); }
    }

    // The wheel starts on entry 0; each btn_down moves one entry on. Entry 0 is picked by going there and back.
    public static void ChooseCharacter(GameRun g, int chara)
    {
        for (int i = 0; i < Math.Max(1, chara - 1); i++) g.Do("click " + CharaList + "btn_down");
        if (chara == 1) g.Do("click " + CharaList + "btn_up");
        g.Do("wait 0.5");
    }

    public static void FillPrompt(GameRun g, string name, string birthday, bool click = true)
    {
        var d = birthday.Split('/');
        g.Do("type " + Prompt + "UserName " + name);
        g.Do("type " + Prompt + "Year " + d[0]);
        g.Do("type " + Prompt + "Month " + d[1]);
        g.Do("type " + Prompt + "Day " + d[2]);
        if (click) g.Do("click " + Prompt + "OkButton");
    }

    // Two new devices in turn, the second choosing on the wheel by dragging it.
    [Fact]
    public void SignUp_TermsWheelNameBirthday_LandsOnHome()
    {
        foreach (var (name, chara, plate) in new[] { ("春香", 3, "冬木トウヤ"), ("ユウ", 1, "春野ハル") })
        {
            using var g = new GameRun();
            g.WaitFor("StartBtn", 120);
            g.Do("click " + Title + "StartBtn");
            Assert.Contains("利用規約", g.WaitFor("UITermsDlg(Clone)"));
            g.Do("click " + Dialogs + "UITermsDlg(Clone)/Frame/OkButton");
            if (chara == 1) // the wheel's own pointer events: a fast drag down undoes one up; a short drag turns it one entry, up then back down
                foreach (var dy in new[] { 600, -600, 60, -60 }) { g.Do("drag " + CharaList + "touch_area 0 " + dy); g.Do("wait 0.5"); }
            else ChooseCharacter(g, chara);
            var wheel = g.Show();
            Assert.Contains("プロデュースするタレントを選んでください。", wheel);
            Assert.Contains("txt_chara_name \"" + plate + "\"", wheel);
            g.Do("click " + CharaList + "container_footer/btn_ok");
            g.WaitFor("UIUserInfoPromptDlg(Clone)");
            FillPrompt(g, name, "1990/04/01");
            var home = g.WaitFor("UIHomePanel(Clone)");
            Assert.Contains("txt_name \"" + name + "\"", home);
            Assert.Contains("num \"300\"", home);
            Assert.Contains($"BG <bg_chara0{chara}>", home);
            Assert.Equal((name, chara), (Me.Name, Me.CurrentCharacter));
            Assert.StartsWith("chara0" + chara, AnimController.GetCurrent().name);
        }
    }

    // The second launch of a signed-up device goes from the title straight to home.
    [Fact]
    public void SignIn_SecondLaunch_GoesStraightHome()
    {
        using var g = AtHome("リピーター", 2);
        Me.Coin = 1000;
        g.Relaunch();
        Assert.Contains("UserID：" + Me.PCode, g.WaitFor("StartBtn", 120));
        int logged = GameRun.Server.Log.Count;
        g.Do("click " + Title + "StartBtn");
        var home = g.WaitFor("UIHomePanel(Clone)");
        Assert.DoesNotContain("UITermsDlg", home);
        Assert.Contains("txt_name \"リピーター\"", home);
        Assert.Contains("num \"1300\"", home);
        Assert.Equal(new[] { "player/signin {}" }, GameRun.Server.Log.Skip(logged).ToArray());
    }

    // Migration with the password the account set; a wrong one is refused.
    [Fact]
    public void Migration_RightPasswordMovesAccount_WrongOneFails()
    {
        string code;
        using (var a = AtHome("引越し元", 3))
        {
            Me.Pw = System.Utility.Base64Encode("secret12");
            code = Me.PCode;
        }
        using var g = new GameRun();
        foreach (var (pw, result) in new[] { ("wrong123", "引き継ぎ失敗しました。"), ("secret12", "引き継ぎ完了しました。") })
        {
            g.WaitFor("MigrationBtn", 120);
            g.Do("click " + Title + "MigrationBtn");
            g.WaitFor("UIMigrationDlg(Clone)");
            g.Do("type " + Dialogs + "UIMigrationDlg(Clone)/Frame/UserID " + code);
            g.Do("type " + Dialogs + "UIMigrationDlg(Clone)/Frame/PassWord " + pw);
            g.Do("click " + Dialogs + "UIMigrationDlg(Clone)/Frame/OkButton");
            if (pw == "wrong123") // the server's refusal code goes through the general error dialog to the caller's error handler
            {
                Assert.Contains("エラーコード:" + GameServerStub.GameServer.BadLogin, g.WaitFor("GeneralErrorDlg"));
                g.Do("click " + Dialogs + "GeneralErrorDlg/Frame/OkButton");
            }
            Assert.Contains(result, Part(g.WaitFor(result), "MigrationDlg"));
            g.Do("click " + Dialogs + "MigrationDlg/Frame/OkButton");
            if (pw == "wrong123") g.Do("click " + Dialogs + "UIMigrationDlg(Clone)/Frame/CloseButton");
        }
        var title = g.Show();
        Assert.Contains("UserID：" + code, title);
        Assert.DoesNotContain("MigrationBtn", title);
        g.Do("click " + Title + "StartBtn");
        Assert.Contains("txt_name \"引越し元\"", g.WaitFor("UIHomePanel(Clone)"));
    }

    // Each error of Validate.Name / Validate.TimeDate reachable from the sign-up dialog shows its message; the dialog stays for a retry.
    [Fact]
    public void SignUpValidation_EachErrorShowsItsDialogAndAllowsRetry()
    {
        using var g = new GameRun();
        g.WaitFor("StartBtn", 120);
        g.Do("click " + Title + "StartBtn");
        g.WaitFor("UITermsDlg(Clone)");
        g.Do("click " + Dialogs + "UITermsDlg(Clone)/Frame/CancelButton");
        Assert.DoesNotContain("UITermsDlg", g.Show());
        g.Do("click " + Title + "StartBtn");
        g.Do("click " + Dialogs + "UITermsDlg(Clone)/Frame/OkButton");
        ChooseCharacter(g, 2);
        g.Do("click " + CharaList + "container_footer/btn_ok");
        g.WaitFor("UIUserInfoPromptDlg(Clone)");
        int logged = GameRun.Server.Log.Count;
        const string length = "マネージャー名は\\n1文字以上12文字以下で\\n入力してください。", bad = "マネージャー名が不正です。", date = "日付が不正です。";
        foreach (var (name, birthday, message) in new[] {
            ("", "1990/04/01", length), ("あいうえおかきくけこさしす", "1990/04/01", length), (" \u3000 ", "1990/04/01", "スペースのみの入力はできません。"),
            ("ばか太郎", "1990/04/01", "マネージャー名に\\n使用不可の文字や単語が含まれています。"), ("絵文字\U0001F600", "1990/04/01", "マネージャー名に使用不可の文字が含まれています。"),
            ("ｱｲｳ", "1990/04/01", bad), ("星★", "1990/04/01", bad), ("山田　太郎", "1990/04/01", bad),
            ("太郎", "1990/13/01", date), ("太郎", "2999/01/01", date), ("太郎", "1700/01/01", date) })
        {
            FillPrompt(g, name.Trim().Length == name.Length ? name : "", birthday, click: false);
            GameObject.Find(Prompt + "UserName").GetComponent<UnityEngine.UI.InputField>().text = name; // what typing cannot give: surrounding spaces
            g.Do("click " + Prompt + "OkButton");
            Assert.Equal((name, birthday, message), (name, birthday, g.ErrorBody()));
            Assert.Contains("UIUserInfoPromptDlg(Clone)", g.Show());
        }
        Assert.DoesNotContain(GameRun.Server.Log.Skip(logged), l => l.StartsWith("player/signup"));
        FillPrompt(g, "太郎", "2000/02/29");
        g.WaitFor("UIHomePanel(Clone)");
        Assert.Equal("太郎", Me.Name);
    }

    // The lines a character may say for a condition pair, e.g. tap (6) and the hour's tap slot (7-10).
    static string[] Lines(int chara, params int[] conditions) => conditions.SelectMany(c => CSVManager.Ins.GetVoicesByCondition(chara, c)).Select(v => v.line).ToArray();
    static string Chat(GameRun g) => g.Show().Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("txt_chara_chat")) ?? "";
    static string Badge(string button) => GameObject.Find(Home + "topright_container/" + button + "/badge_Icon")?.GetComponentInChildren<UnityEngine.UI.Text>().text;
    static (string, string) MenuItem(string button)
    {
        var item = GameObject.Find(Home + "left_menu/menu/" + button).GetComponent<UIHomeLeftMenuItem>();
        return (item.img_back.sprite.name, item.img_icon.sprite.name);
    }
    static string Typed(string chat) => chat.Length > 16 ? chat.Substring(16, chat.Length - 17) : "";

    // A player back after 8 days: coins capped, badges, the absence voice behind the mask, two banners, then the PR result dialog.
    [Fact]
    public void HomeDisplay_AfterAWeekAway_VoiceBannersAndPrDialog()
    {
        using var g = AtHome("ホーム", 1);
        Me.Coin = 999990; Me.PrNoticeStatus = 1;
        GameRun.Server.TimeShift += 8 * 86400;
        try
        {
            var home = SignInToHome(g);
            Assert.Contains("txt_name \"ホーム\"", home);
            Assert.Contains("num \"999999\"", home);
            Assert.Equal(GameRun.Server.OpenPresents(Me).Count().ToString(), Badge("btn_present"));
            Assert.Equal("1", Badge("btn_prvoice"));
            Assert.Equal("", Badge("btn_message")); // shown, without a number
            g.Do("wait 1");
            home = g.Show();
            Assert.Contains("btn_model_speaking_mask [button]", home);
            Assert.DoesNotContain("btn_speaking", home);
            Assert.False(AnimController.GetCurrent().gameObject.activeSelf);
            g.Do("click " + Home + "btn_model_speaking_mask");
            g.WaitFor("txt_chara_chat \"一週間ぶりだね。会いたかった。\"");
            Assert.Contains("txt_chara_name \"春野ハル\"", g.Show());
            Assert.True(AnimController.GetCurrent().gameObject.activeSelf);
            g.WaitFor("春野ハルを1日間担当しました\r\\n次は7日"); // display_text \r\n display_next_text
            g.WaitFor("春野ハルを7日間担当しました\r\\n次は30日");
            var dialog = g.WaitFor("UIPRVoiceArrivalDlg(Clone)");
            Assert.Contains("Title \"台本執筆\"", dialog);
            Assert.Contains("Body \"依頼したセリフが完成しました。\"", dialog);
            Assert.Contains("Text \"確認する\"", dialog);
            g.Do("click " + Dialogs + "UIPRVoiceArrivalDlg(Clone)/Frame/OkButton");
            g.WaitFor("UIOwnticket(Clone)"); // the ticket list
            Assert.Equal("UIOwnticket", UIManager.Instance.currentPanel.GetType().Name);
        }
        finally { GameRun.Server.TimeShift -= 8 * 86400; }
    }

    // Tap, swipe and shake the character: a voice of that action or of its hour slot is typed; a tap while it speaks finishes the text.
    [Fact]
    public void TouchTheCharacter_TapSwipeShakePlayTheirVoices()
    {
        using var g = AtHome("タッチ", 3);
        g.Do("wait 3");
        foreach (var (gesture, key, conditions) in new[] {
            ("tap 375 900", "CLICK", new[] { ConditionConstants.CHARACTER_TAP, ConditionConstants.CurrentCharacterTapCondition }),
            ("swipe 300 800 500 800", "SWIPE", new[] { ConditionConstants.CHARACTER_SWIPE, ConditionConstants.CurrentCharacterSwipeCondition }),
            ("shake", "SHAKE", new[] { ConditionConstants.CHARACTER_SHAKE, ConditionConstants.GetCurrentCharacterShakeCondition }) })
        {
            g.Do(gesture);
            g.Do("wait 0.4");
            var voice = CSVManager.Ins.GetVoice(int.Parse(Voice.Substring(1)));
            Assert.Contains(voice.m_voice_play_condition_id, conditions);
            Assert.Equal(3, voice.m_character_id);
            Assert.StartsWith(Typed(Chat(g)), voice.line);
            Assert.True(Typed(Chat(g)).Length < voice.line.Length, "still typing");
            Assert.Equal(1, PlayerPrefs.GetInt(key));
            if (key == "CLICK")
            {
                g.Do("tap 375 900"); // while it speaks: the text completes at once
                Assert.Equal(voice.line, Typed(Chat(g)));
                Assert.Equal(1, PlayerPrefs.GetInt(key));
            }
            g.Do("wait 4");
            Assert.Equal(voice.line, Typed(Chat(g)));
        }
    }

    // Hide/show moves the home UI; the footer, corner and left-menu buttons open their panels and home comes back.
    [Fact]
    public void HideShow_FooterAndLeftMenuOpenPanels()
    {
        using var g = AtHome();
        var home = GameObject.Find(Home.TrimEnd('/')).GetComponent<UIHomePanel>();
        g.Do("click " + Home + "header_Container/btn_hide");
        g.Do("wait 1");
        Assert.Contains("Text \"Show\"", g.Show());
        Assert.Contains("dialogue (alpha 0)", g.Show());
        Assert.Equal((-1140f, -600f), (home.bottom.transform.localPosition.y, ((RectTransform)home.head_container.transform).anchoredPosition.x));
        g.Do("click " + Home + "header_Container/btn_hide");
        g.Do("wait 1");
        Assert.Contains("Text \"Hide\"", g.Show());
        Assert.Equal((-845f, 0f), (home.bottom.transform.localPosition.y, ((RectTransform)home.head_container.transform).anchoredPosition.x));

        foreach (TutorialPage page in Enum.GetValues(typeof(TutorialPage))) PlayerPrefs.SetInt(page.ToString(), 1); // the sections' own pages
        foreach (var (button, panel) in new[] { ("footer_Container/btn_voiceCollage", "UICharaListPanel"), ("footer_Container/btn_cardCollage", "UICharaListPanel"),
            ("footer_Container/btn_gift", "UIGiftPanel"), ("footer_Container/btn_gacha", "UIGachaPanel"), ("footer_Container/btn_other", "UIOtherTopPanel"),
            ("topright_container/btn_present", "UIPresentPanel"), ("topright_container/btn_message", "UIHomeInfoPanel"), ("topright_container/btn_prvoice", "UIOwnticket"),
            ("header_Container/head/btn_add", "UIShopPanel"), ("btn_speaking", "UISpeakingPanel") })
        {
            g.Do("click " + Home + button);
            var shown = g.WaitFor(panel + "(Clone)");
            Assert.Equal(panel, UIManager.Instance.currentPanel.GetType().Name);
            if (button.EndsWith("Collage")) Assert.Equal(button.EndsWith("voiceCollage") ? 1 : 2, UIManager.Instance.GetUIPanel<UICharaListPanel>(UIPanelType.UICharaListPanel).type);
            if (panel != "UISpeakingPanel") Assert.Contains("btn_menu <btn_menu> [button]", shown); // the left menu stays reachable over other panels
            g.Do("wait 1.5");
            g.Do("click " + Panels + panel + "(Clone)/" + (panel == "UICharaListPanel" ? "container_footer/btn_back" : "btn_close"));
            g.Do("wait 1");
            Assert.Same(home, UIManager.Instance.currentPanel);
            Assert.Contains("btn_hide", g.Show());
        }

        g.Do("click " + Home + "topright_container/btn_present");
        foreach (var (item, panel, icon) in new[] { ("btn_boikora", "UICharaListPanel", "voicecollage"), ("btn_connection", "UICharaListPanel", "collection"),
            ("btn_gift", "UIGiftPanel", "gift"), ("btn_gacha", "UIGachaPanel", "gacha"), ("btn_other", "UIOtherTopPanel", "other"), ("btn_home", "UIHomePanel", "home") })
        {
            g.Do("wait 1.5");
            g.Do("click " + Home + "header_Container/btn_menu");
            Assert.True(GameObject.Find(Home + "left_menu").GetComponent<Animation>().IsPlaying("ShowMenu"));
            g.Do("click " + Home + "left_menu/menu/" + item);
            Assert.True(GameObject.Find(Home + "left_menu").GetComponent<Animation>().IsPlaying("HideMenu"));
            Assert.Equal(panel, UIManager.Instance.currentPanel.GetType().Name);
            Assert.True(UIManager.Instance.currentPanel == home || UIManager.Instance.previousPanel == home); // the previous section was closed first
            Assert.Equal(("menu_item_disable", "menu_" + icon + "_off"), MenuItem(item));
        }
        Assert.Contains("btn_hide", g.Show());
    }

    // The Home page shows once on a new device; once every page has been seen, player/tutorial is sent.
    [Fact]
    public void Tutorial_PageOnceThenPlayerTutorialSent()
    {
        using var g = new GameRun();
        foreach (TutorialPage page in Enum.GetValues(typeof(TutorialPage)))
            if (page != TutorialPage.Home) PlayerPrefs.SetInt(page.ToString(), 1); // the other sections' pages, seen in their panels
        SignUpToHome(g, dismissTutorial: false);
        var shown = g.Show();
        Assert.Contains("TutorialBtnImg <0201_Tutorial_Dlg01> [button]", shown);
        Assert.Equal(0, Me.Tutorial);
        g.Do("back"); // the back key is off while a page is up
        Assert.Contains("TutorialDIalog(Clone)", g.Show());
        g.Do("click " + Dialogs + "TutorialDIalog(Clone)/TutorialBtnImg");
        g.Do("wait 1");
        Assert.DoesNotContain("TutorialDIalog", g.Show());
        Assert.Contains("player/tutorial {}", GameRun.Server.Log);
        Assert.Equal(1, Me.Tutorial);
        SignInToHome(g);
        g.Do("wait 1");
        Assert.DoesNotContain("TutorialDIalog", g.Show());
    }

    // The back key closes the title's terms dialog and the top panel, then asks to quit on home; back dismisses the question, OK quits.
    [Fact]
    public void BackKey_ClosesDialogAndPanelThenAsksToQuit()
    {
        using var g = new GameRun();
        g.WaitFor("StartBtn", 120);
        g.Do("click " + Title + "StartBtn");
        g.WaitFor("UITermsDlg(Clone)");
        g.Do("back");
        Assert.DoesNotContain("UITermsDlg", g.Show());
        SignUpToHome(g);
        g.Do("click " + Home + "footer_Container/btn_cardCollage");
        g.WaitFor("UICharaListPanel(Clone)");
        g.Do("wait 1.5"); // pr/list: no back key while it loads
        g.Do("back");
        Assert.DoesNotContain("UICharaListPanel", g.Show());
        g.Do("back");
        var ask = Part(g.Show(), "AskToQuitApplicationDlg");
        Assert.Contains("Body \"アプリを終了しますか？\"", ask);
        g.Do("back");
        Assert.DoesNotContain("AskToQuitApplicationDlg", g.Show());
        Assert.False(Simulation.QuitRequested);
        g.Do("back");
        g.Do("click " + Dialogs + "AskToQuitApplicationDlg/Frame/OkButton");
        Assert.True(Simulation.QuitRequested);
    }

    // Home steps (login voices, banners, PR dialog) run in order: with nothing to say or show; with one banner and a tap
    // on the character just before the login voice (the voice is dropped, its completion is not).
    [Fact]
    public void HomeSteps_RunInOrderWithoutVoiceOrAfterAnEarlyTap()
    {
        using var g = AtHome();
        foreach (var (status, days, message) in new[] { (2, 0, "依頼したセリフが差戻しされました。"), (1, 1, "依頼したセリフが完成しました。") })
        {
            Me.PrNoticeStatus = status;
            GameRun.Server.TimeShift += days * 86400;
            try
            {
                SignInToHome(g);
                if (days > 0) g.Do("tap 375 900");
                var dialog = g.WaitFor("UIPRVoiceArrivalDlg(Clone)");
                Assert.Contains("Body \"" + message + "\"", dialog);
                Assert.Equal(days > 0, dialog.Contains("秋月アキを1日間担当しました"));
                Assert.Contains(Typed(Chat(g)), days > 0 ? Lines(2, ConditionConstants.CHARACTER_TAP, ConditionConstants.CurrentCharacterTapCondition) : new[] { "" });
                Assert.True(AnimController.GetCurrent().clickable);
                Assert.Equal(0, Me.PrNoticeStatus);
            }
            finally { GameRun.Server.TimeShift -= days * 86400; }
        }
    }

    // Tap, swipe and shake take the slot of the server's hour: 0-5, 6-11, 12-17, 18-23.
    [Fact]
    public void ConditionByHour_FourSlotsPerAction()
    {
        using var g = new GameRun(launch: false);
        Api.Model.GetInstance.SYSTEM_INFO = new Api.SystemInformation();
        var today = DateTime.Today;
        try
        {
            foreach (var (hour, slot) in new[] { (0, 3), (5, 3), (6, 0), (11, 0), (12, 1), (17, 1), (18, 2), (23, 2) })
            {
                Api.Model.GetInstance.SYSTEM_INFO.current_time = TimeUtil.DateTime2Seconds(today.AddHours(hour).AddMinutes(30));
                TimeUtil.UpdateTimeDifference();
                Assert.Equal((7 + slot, 12 + slot, 17 + slot), (ConditionConstants.CurrentCharacterTapCondition, ConditionConstants.CurrentCharacterSwipeCondition, ConditionConstants.GetCurrentCharacterShakeCondition));
            }
        }
        finally
        {
            Api.Model.GetInstance.SYSTEM_INFO.current_time = TimeUtil.GetCurrentLocalTimeStamp();
            TimeUtil.UpdateTimeDifference();
        }
    }

    // A tap and a swipe beside the character, and a shake under a popup, play nothing.
    [Fact]
    public void TouchHandling_OffModelShortSwipeAndPopupShakeAreIgnored()
    {
        using var g = AtHome();
        g.Do("wait 3");
        var before = Chat(g);
        foreach (var gesture in new[] { "tap 40 900", "swipe 40 300 40 900" })
        {
            g.Do(gesture);
            g.Do("wait 0.5");
            Assert.Equal(before, Chat(g));
        }
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("CLICK"), PlayerPrefs.GetInt("SWIPE")));
        g.Do("back"); // the quit question is a popup
        g.Do("shake");
        g.Do("wait 0.5");
        Assert.Equal(before, Chat(g));
    }
}
