// The Other menu, user data, migration password, help, sound, PR script orders (the debug menu is a DEVELOP build, see README).
using System;
using System.Linq;
using System.Text;
using GameServerStub;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>
/// Each test drives a running game through text commands such as click, type, slide, toggle, back
/// and wait. It then checks two things: the screen tree printed by Show, and the stub server's
/// state, meaning the player record Me and the request Log.
/// </summary>
public class OtherMenuTests
{
    /// <summary>
    /// These constants are scene paths built by concatenation. Item ends in "#", so Open only has
    /// to append the entry's index; for example, Item + 3 reaches the third item(Clone) of the
    /// list.
    /// </summary>
    const string Panels = HomeTests.Panels, Dialogs = HomeTests.Dialogs, Top = Panels + "UIOtherTopPanel(Clone)/", Item = Top + "Scroll/Content/item(Clone)#";
    /// <summary>
    /// Cell is the first ticket cell in the list; the tests append "#2" or "#3" to it to reach the
    /// second or third cell.
    /// </summary>
    const string Own = Panels + "UIOwnticket(Clone)/", Cell = Own + "Scroll/Content/Prefabs/Other/UIOwnticketCell", Edit = Panels + "UIVoiceEdit(Clone)/", Detail = Panels + "UIOtherCommonVoiceDetailPanel(Clone)/";

    /// <summary>
    /// A fresh player is signed in to home, the footer's other button is pressed, and the helper
    /// waits for the top panel, so every test starts on the Other top panel.
    /// </summary>
    static GameRun ToOtherTop()
    {
        var g = HomeTests.AtHome();
        g.Do("click " + HomeTests.Home + "footer_Container/btn_other");
        g.WaitFor("UIOtherTopPanel(Clone)");
        return g;
    }

    // Opens entry n (1 = user data ... 8 = shop) of the Other top panel and pages through a tutorial that it brings.
    static string Open(GameRun g, int n, string panel) => HomeTests.OpenPanel(g, Item + n, panel + "(Clone)", 10);

    /// <summary>
    /// The quoted values of one element name are collected from a Show dump. Each line is trimmed
    /// and kept only if it starts with the name, a space and a quote. Then name.Length + 2
    /// characters are cut off the front and the closing quote is trimmed. For example, the line
    /// txt_title "ヘルプ" with name txt_title gives ヘルプ. Values come out in dump order, so the array
    /// assertions also check order.
    /// </summary>
    static string[] Texts(string part, string name) => part.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(name + " \"")).Select(l => l.Substring(name.Length + 2).TrimEnd('"')).ToArray();

    // The eight entries, each opening its panel; back closes it again.
    [Fact]
    public void OtherTop_ListsEntriesAndOpensEach()
    {
        using var g = ToOtherTop();
        // These are the titles in display order; titles[i] belongs to panels[i] and to entry i +
        // 1.
        var titles = new[] { "ユーザー情報", "引き継ぎ", "ヘルプ", "設定", "お知らせ", "台本執筆", "演技補習", "こえ玉購入" };
        var top = Part(g.Show(), "UIOtherTopPanel(Clone)");
        Assert.Equal(titles, Texts(top, "txt_title"));
        Assert.DoesNotContain("btn_debug", top);   // only in a DEVELOP build
        var panels = new[] { "UIOtherUserDataPanel", "UIOtherMigrationPanel", "UIOtherHelpPanel", "UIOtherSoundPanel", "UIHomeInfoPanel", "UIOwnticket", "UIExchangePanel", "UIShopPanel" };
        for (int i = 0; i < panels.Length; i++)
        {
            var shown = Open(g, i + 1, panels[i]);
            Assert.Contains("TitleTxt \"" + titles[i] + "\"", Part(shown, panels[i] + "(Clone)"));
            // Back is pressed, or the tutorial's button if the tutorial is showing, with a
            // one-second wait after each press. This repeats until the panel is gone, for at most
            // eight rounds. If eight rounds are not enough, the assertion after the loop fails.
            for (int k = 0; k < 8 && g.Show().Contains(panels[i] + "(Clone)"); k++)   // back is off while a request loads; a tutorial may come with the data
            {
                g.Do(g.Show().Contains("TutorialDIalog(Clone)") ? "click " + Dialogs + "TutorialDIalog(Clone)/TutorialBtnImg" : "back");
                g.Do("wait 1");
            }
            Assert.DoesNotContain(panels[i] + "(Clone)", g.Show());
        }
    }

    // An NG word is refused before sending; a good name reaches the server, the panel and home.
    [Fact]
    public void UserData_ChangeName_ShownOnHome()
    {
        using var g = ToOtherTop();
        var shown = Open(g, 1, "UIOtherUserDataPanel");
        // The user id shown on the panel must be the server's PCode for this player.
        Assert.Contains("txt_user_id \"" + Me.PCode + "\"", shown);
        Assert.Contains("txt_name \"マネージャー\"", Part(shown, "UIOtherUserDataPanel(Clone)"));
        g.Do("click " + Panels + "UIOtherUserDataPanel(Clone)/UserId/btn_copy");
        // The copy button must put exactly the PCode on the system clipboard.
        Assert.Equal(Me.PCode, GUIUtility.systemCopyBuffer);
        const string dlg = Dialogs + "UIChangeNameDialog(Clone)/Frame/";
        g.Do("click " + Panels + "UIOtherUserDataPanel(Clone)/Name/btn_change_name");
        // The log length is recorded here so that the later check sees only requests sent after
        // the dialog opened. The refused name must add none, and the accepted name exactly one.
        int logged = GameRun.Server.Log.Count;
        g.Do("type " + dlg + "input_username ばか太郎");
        g.Do("click " + dlg + "OkButton");
        // The NG word is refused on the client with this body. The doubled backslash means the
        // dump prints the line break as the two characters \n.
        Assert.Equal("マネージャー名に\\n使用不可の文字や単語が含まれています。", g.ErrorBody());
        // The dialog replaces its input after each try, so the field's path gains another (Clone)
        // suffix.
        g.Do("type " + dlg + "input_username(Clone)(Clone) 新しい名前");   // the dialog makes its input anew after each try
        g.Do("click " + dlg + "OkButton");
        g.Do("wait 2");
        // Assert.Single proves two things at once: the refused try sent no update, and the
        // accepted try sent exactly one player/updatename.
        Assert.Single(GameRun.Server.Log.Skip(logged), l => l.StartsWith("player/updatename"));
        Assert.Equal("新しい名前", Me.Name);
        shown = g.Show();
        Assert.DoesNotContain("UIChangeNameDialog", shown);
        Assert.Contains("txt_name \"新しい名前\"", Part(shown, "UIOtherUserDataPanel(Clone)"));
        g.Do("click " + Panels + "UIOtherUserDataPanel(Clone)/btn_close");
        g.Do("click " + Top + "btn_close");
        g.Do("wait 1");
        // After both panels are closed, the home panel must show the new name too, not only the
        // user data panel.
        Assert.Contains("txt_name \"新しい名前\"", Part(g.Show(), "UIHomePanel(Clone)"));
    }

    // Set a password (a mismatched re-entry first), then change it: a wrong old one is refused by the server.
    [Fact]
    public void MigrationPassword_SetThenChange()
    {
        using var g = ToOtherTop();
        // The paths are for the migration panel, the first-time set dialog, and the change dialog
        // that opens once a password exists.
        const string mig = Panels + "UIOtherMigrationPanel(Clone)/", set = Dialogs + "UIMigrationPassDlg(Clone)/Frame/", upd = Dialogs + "UIPassUpdateDlg(Clone)/Frame/";
        Assert.Contains("Text \"" + Me.PCode + "\"", Part(Open(g, 2, "UIOtherMigrationPanel"), "UserId"));
        g.Do("click " + mig + "Edit");
        g.Do("type " + set + "Password abc123");
        // A re-entry that differs by one character is refused on the client with the mismatch
        // message.
        g.Do("type " + set + "Reentry abc124");
        g.Do("click " + set + "OkButton");
        Assert.Equal("確認パスワードが一致しません。", g.ErrorBody());
        g.Do("type " + set + "Reentry abc123");
        g.Do("click " + set + "OkButton");
        var shown = g.WaitFor("UpdateMigration/Password/Success");
        Assert.Contains("Body \"パスワードを設定しました。\"", shown);
        Assert.Contains("Text \"********\"", Part(shown, "Password"));
        // The stub keeps the password as Base64 of its UTF-8 bytes, so comparing against that
        // encoding shows abc123 was stored.
        Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("abc123")), Me.Pw);
        g.Do("click " + Dialogs + "UpdateMigration/Password/Success/Frame/OkButton");

        g.Do("click " + mig + "Edit");
        // The change dialog is run twice with the same new password. The first try gives a wrong
        // old password; the second gives the right one.
        foreach (var (old, body) in new[] { ("zzz999", "パスワードが間違っています。"), ("abc123", "パスワードを設定しました。") })
        {
            g.Do("type " + upd + "OldPassword " + old);
            g.Do("type " + upd + "Password newpw1");
            g.Do("type " + upd + "Reentry newpw1");
            g.Do("click " + upd + "OkButton");
            g.Do("wait 1");
            if (old == "zzz999")
            {
                // A wrong old password produces two dialogs in turn: first the general error
                // dialog with code 4002, then the migration error dialog with its message.
                Assert.Contains("Body \"エラーコード:4002\"", Part(g.Show(), "GeneralErrorDlg"));
                g.Do("click " + Dialogs + "GeneralErrorDlg/Frame/OkButton");
                Assert.Contains("Body \"" + body + "\"", Part(g.Show(), "UpdateMigration/Password/Error"));
                g.Do("click " + Dialogs + "UpdateMigration/Password/Error/Frame/OkButton");
                Assert.Contains("UIPassUpdateDlg(Clone)", g.Show());   // kept for another try
            }
            else
            {
                shown = g.Show();
                Assert.Contains("Body \"" + body + "\"", Part(shown, "UpdateMigration/Password/Success"));
                Assert.DoesNotContain("UIPassUpdateDlg", shown);
            }
        }
        // Only the second try changed the stored password, so it is now newpw1.
        Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("newpw1")), Me.Pw);
    }

    // Help list and a page, the credits, the contact link and back to the title.
    [Fact]
    public void HelpCreditsContactAndBackToTop()
    {
        using var g = ToOtherTop();
        var help = Part(Open(g, 3, "UIOtherHelpPanel"), "UIOtherHelpPanel(Clone)");
        // The panel's title comes first, then the five item texts in list order, joined by Concat.
        Assert.Equal(new[] { "ヘルプ", "こえだまとは", "ギフトの贈り方", "引き継ぎについて", "利用規約", "プライバシーポリシー" }, Texts(help, "TitleTxt").Concat(Texts(help, "Text")));
        g.Do("click " + Panels + "UIOtherHelpPanel(Clone)/Scroll/Content/item(Clone)#2");
        g.Do("wait 1");
        var page = Part(g.Show(), "UIOtherSupportPanel(Clone)");
        Assert.Contains("txt_title \"ギフトの贈り方\"", page);
        Assert.Contains("txt_credits \"ギフトをキャラクターまでドラッグしてください。\"", page);
        // The first back closes the support page and the second closes the help panel. The waits
        // let each close finish.
        g.Do("back");
        g.Do("wait 1");
        g.Do("back");
        g.Do("wait 1");
        Assert.DoesNotContain("UIOtherHelpPanel", g.Show());

        g.Do("click " + Top + "Footer/btn_credits");
        Assert.Contains("Title \"クレジット\"", Part(g.Show(), "UICreditsDlg(Clone)"));
        g.Do("back");
        Assert.DoesNotContain("UICreditsDlg", g.Show());

        g.Do("click " + Top + "Footer/btn_contact");
        // Application.OpenedUrl holds the last URL the game asked to open.
        Assert.Equal("https://example.com/contact", Application.OpenedUrl);

        g.Do("click " + Top + "Footer/btn_go_top");
        Assert.Contains("Body \"アプリを再起動しますか？\"", Part(g.Show(), "GoTopDlg"));
        g.Do("click " + Dialogs + "GoTopDlg/Frame/OkButton");
        // Confirming the restart returns to the start-up panel. This takes longer than other
        // waits, hence the larger limit of 60. The title must still show this player's id and no
        // home panel.
        var title = g.WaitFor("UIStartUpPanel(Clone)", 60);
        Assert.Contains("UserIdTxt \"UserID：" + Me.PCode + "\"", title);
        Assert.DoesNotContain("UIHomePanel", title);
    }

    // Sliders move the saved volumes and the sources; the toggle is saved; both hold on the next launch.
    [Fact]
    public void Sound_SlidersAndNotificationSaved()
    {
        using var g = ToOtherTop();
        const string snd = Panels + "UIOtherSoundPanel(Clone)/";
        var shown = Open(g, 4, "UIOtherSoundPanel");
        Assert.Contains("push_toggle <btn_push_on> [toggle on]", shown);
        // Each slider shows a step from 0 to 5, and the volume is the step divided by 5. So the
        // default 0.6 shows 3, and steps 1, 0 and 5 save 0.2, 0 and 1, as the next asserts check.
        Assert.Equal(new[] { "3", "3", "3" }, Texts(shown, "txt_value"));   // the default 0.6
        g.Do("slide " + snd + "bg_sound/Voice/Slider 1");
        g.Do("slide " + snd + "bg_sound/SE/Slider 0");
        g.Do("slide " + snd + "bg_sound/BGM/Slider 5");
        g.Do("toggle " + snd + "bg_push/push_toggle");
        var sm = SoundManager.Instance;
        Assert.Equal((0.2f, 0f, 1f), (PlayerPrefs.GetFloat("voice"), PlayerPrefs.GetFloat("se"), PlayerPrefs.GetFloat("bgm")));
        Assert.Equal(0.2f, sm.voiceSource.volume, 3);
        Assert.Equal(0f, sm.seSource.volume, 3);
        // The BGM source plays at bgmSourceScale times the saved volume, which is 1 here, not at
        // the saved value itself.
        Assert.Equal(SoundManager.bgmSourceScale, sm.bgmSource.volume, 3);
        // Turning the push toggle off sets the notification flag to 0.
        Assert.Equal(0, SystemConstant.isAppNotification);

        // Signing in again on the same GameRun stands for the next launch. The volumes and toggle
        // must come back from PlayerPrefs.
        HomeTests.SignInToHome(g);
        g.Do("click " + HomeTests.Home + "footer_Container/btn_other");
        g.WaitFor("UIOtherTopPanel(Clone)");
        shown = Open(g, 4, "UIOtherSoundPanel");
        Assert.Equal(new[] { "1", "0", "5" }, Texts(shown, "txt_value"));
        Assert.Contains("push_toggle <btn_push_off> [toggle off]", shown);
        Assert.Equal(0.2f, SoundManager.Instance.voiceSource.volume, 3);
    }

    // Write a script for the ticket from sign-up (an empty line first), confirm, order.
    [Fact]
    public void PrScript_WriteConfirmOrder()
    {
        using var g = ToOtherTop();
        var list = Part(Open(g, 6, "UIOwnticket"), "UIOwnticket(Clone)");
        // The sign-up ticket is the only one in the list and shows the request status 依頼する.
        Assert.Equal(new[] { "依頼する" }, Texts(list, "txt_status"));
        // Single also fails unless the player owns exactly one ticket.
        var t = Me.PrTickets.Single();
        g.Do("click " + Cell);
        g.Do("wait 1");
        var edit = Part(g.Show(), "UIVoiceEdit(Clone)");
        Assert.Contains("CV.見本かな", edit);
        Assert.Contains("Motion [dropdown 0]", edit);
        Assert.Contains("Label \"うなずく\"", edit);
        g.Do("click " + Edit + "ConfirmButton");
        // An empty line is refused with the 1-to-50-character message before anything is sent.
        Assert.Equal("セリフは\\n1文字以上50文字以下で\\n入力してください。", g.ErrorBody());
        g.Do("type " + Edit + "Serif おはよう、今日も頑張ろう");
        g.Do("type " + Edit + "Description 元気に");
        // Sliding the Motion dropdown to index 2 picks 照れる on the confirm page, and the stored
        // MotionId becomes 23.
        g.Do("slide " + Edit + "Motion 2");
        g.Do("click " + Edit + "ConfirmButton");
        g.Do("wait 1");
        var confirm = Part(g.Show(), "UIOtherCommonVoiceDetailPanel(Clone)");
        Assert.Contains("ScrollBody \"前ページで入力した セリフ\\nおはよう、今日も頑張ろう\\n\\n前ページで入力したモーション\\n照れる\\n\\n前ページで入力した演出\\n元気に\"", confirm);
        // The ticket stays unused until ActionBtn is pressed on the confirm page; only the order
        // marks it used.
        Assert.False(t.IsUsed);
        g.Do("click " + Detail + "ActionBtn");
        var shown = g.WaitFor("PROrder Complete.");
        Assert.Contains("Body \"ボイスの収録を依頼しました。\"", shown);
        Assert.DoesNotContain("UIVoiceEdit(Clone)", shown);
        Assert.Equal(new[] { "依頼中" }, Texts(Part(shown, "UIOwnticket(Clone)"), "txt_status"));
        Assert.True(t.IsUsed);
        // The server must hold the typed line, description and motion, with the order pending.
        Assert.Equal(("おはよう、今日も頑張ろう", "元気に", 23, GameServer.PrPending), (t.Detail.Serif, t.Detail.Description, t.Detail.MotionId, t.Detail.Status));
    }

    // The server finishes one order and rejects another; the list shows each and the finished one plays.
    [Fact]
    public void PrOrders_PendingRejectedFinished()
    {
        using var g = ToOtherTop();
        var tickets = new[] { Me.PrTickets[0], GameRun.Server.AddTicket(Me, 1, 10), GameRun.Server.AddTicket(Me, 3, 10) };
        var motions = new[] { 21, 12, 32 };
        for (int i = 0; i < 3; i++)
        {
            // Each ticket is marked as ordered directly in the server state, without going through
            // the screens.
            tickets[i].IsUsed = true; tickets[i].OrderAt = GameRun.Server.Now;
            tickets[i].Detail = new PrDetail { Serif = "セリフ" + i, Description = "演出" + i, MotionId = motions[i] };
        }
        // ControlPr moves the second ticket to finished and the third to rejected with a reason.
        // The list then reads pending, finished, rejected in ticket order.
        GameRun.Server.ControlPr(tickets[1].Id, "finish", null);
        GameRun.Server.ControlPr(tickets[2].Id, "reject", "表現を変えてください");
        var list = Part(Open(g, 6, "UIOwnticket"), "UIOwnticket(Clone)");
        Assert.Equal(new[] { "依頼中", "受取完了", "差戻し中" }, Texts(list, "txt_status"));

        g.Do("click " + Cell);   // pending: the order as sent, nothing to do
        g.Do("wait 1");
        var pending = Part(g.Show(), "UIOtherCommonVoiceDetailPanel(Clone)");
        Assert.Contains("セリフ0\\n\\n前ページで入力したモーション\\nうなずく", pending);
        Assert.DoesNotContain("ActionBtn", pending);
        g.Do("click " + Detail + "btn_close");
        g.Do("wait 1");

        g.Do("click " + Cell + "#2");   // finished: listen
        g.Do("wait 1");
        Assert.Contains("Text \"ボイスを聞く\"", Part(g.Show(), "UIOtherCommonVoiceDetailPanel(Clone)"));
        g.Do("click " + Detail + "ActionBtn");
        // The finished order's clip is named pr_ followed by the ticket id.
        Assert.Equal("pr_" + tickets[1].Id, SoundManager.Instance.voiceSource.clip.name);
        Assert.True(SoundManager.Instance.voiceSource.time > 0);   // started (frames run in real time while pr/list is in flight)
        g.Do("click " + Detail + "btn_close");
        g.Do("wait 1");

        // Opening the rejected order reopens the edit form, filled from the sent detail. Motion 32
        // appears as dropdown index 1.
        g.Do("click " + Cell + "#3");   // rejected: written again from what was sent, with the reason
        g.Do("wait 1");
        var edit = Part(g.Show(), "UIVoiceEdit(Clone)");
        Assert.Contains("ErrorText \"表現を変えてください\"", edit);
        Assert.Contains("Serif [input \"セリフ2\"]", edit);
        Assert.Contains("Motion [dropdown 1]", edit);
        g.Do("click " + Edit + "ConfirmButton");
        g.Do("wait 1");
        g.Do("click " + Detail + "ActionBtn");
        g.WaitFor("PROrder Complete.");
        // Sending the rewritten order puts the rejected ticket back to pending.
        Assert.Equal(GameServer.PrPending, tickets[2].Detail.Status);
    }

    // The list's texts for an unused and a used ticket, expired unused tickets left out, and the empty-list text.
    [Fact]
    public void TicketList_TextsByStateAndEmptyList()
    {
        using var g = ToOtherTop();
        // Clearing the tickets before opening the list makes the empty text appear.
        Me.PrTickets.Clear();
        var list = Part(Open(g, 6, "UIOwnticket"), "UIOwnticket(Clone)");
        Assert.Contains("txt_empty \"チケットはありません。\"", list);
        g.Do("back");
        g.Do("wait 1");

        var now = GameRun.Server.Now;
        // Dates are formatted with the same utility and pattern the list uses.
        string Day(long t) => System.Utility.TimestampToString(t, "yyyy/MM/dd");
        var unused = GameRun.Server.AddTicket(Me, 1, 5);
        // Only two limit lines and two character names are expected, for unused and rejected, so
        // this ticket must not be listed.
        var expired = GameRun.Server.AddTicket(Me, 1, 0);
        var rejected = GameRun.Server.AddTicket(Me, 2, 5);
        // The order date is set three days back (3 × 86400 seconds). A used ticket shows its order
        // date rather than its end date.
        rejected.IsUsed = true; rejected.OrderAt = now - 86400 * 3;
        rejected.Detail = new PrDetail { Serif = "a", Description = "b", MotionId = 21, Status = GameServer.PrRejected };
        list = Part(Open(g, 6, "UIOwnticket"), "UIOwnticket(Clone)");
        Assert.DoesNotContain("txt_empty", list);
        Assert.Equal("依頼する", Texts(list, "txt_status")[0]);   // the used ticket's status texts: see PrOrders_PendingRejectedFinished
        Assert.Equal(new[] { "使用期限：" + Day(unused.EndAt), "依頼日：" + Day(rejected.OrderAt) }, Texts(list, "txt_limit"));
        Assert.Equal(new[] { "春野ハル", "秋月アキ" }, Texts(list, "txt_chara"));
    }

    // Each check of the password dialogs and of the script form shows its message and sends nothing.
    [Fact]
    public void PasswordAndScriptChecks_ShowTheirMessage()
    {
        using var g = ToOtherTop();
        // The password is set on the server directly. The next reply tells the client, so Edit
        // opens the change dialog rather than the set dialog.
        Me.Pw = Convert.ToBase64String(Encoding.UTF8.GetBytes("abc123"));   // told to the client by the next reply (has_pw)
        Open(g, 6, "UIOwnticket");
        g.Do("click " + Cell);
        g.Do("wait 1");
        // From here on, no migration update or PR order may reach the server; the final assertion
        // checks this.
        int logged = GameRun.Server.Log.Count;
        foreach (var (serif, desc, message) in new[] {
            (new string('あ', 51), "元気に", "セリフは\\n1文字以上50文字以下で\\n入力してください。"),
            ("こんにちは", new string('い', 31), "詳細演出は\\n1文字以上30文字以下で\\n入力してください。"),
            ("こんにちは", "ｿﾌﾄに", "詳細演出が不正です。") })
        {
            // Assigning the text directly goes past the field's own character limit, so the form's
            // length check is what refuses it. The third case is refused for its half-width
            // katakana.
            GameObject.Find(Edit + "Serif").GetComponent<UnityEngine.UI.InputField>().text = serif;   // past the field's limit, as a paste would
            GameObject.Find(Edit + "Description").GetComponent<UnityEngine.UI.InputField>().text = desc;
            g.Do("click " + Edit + "ConfirmButton");
            Assert.Equal(message, g.ErrorBody());
        }
        // None of the failed checks opened the confirm panel.
        Assert.DoesNotContain("UIOtherCommonVoiceDetailPanel(Clone)", g.Show());
        g.Do("click " + Edit + "btn_close");
        g.Do("wait 1");
        g.Do("back");
        g.Do("wait 1");
        const string upd = Dialogs + "UIPassUpdateDlg(Clone)/Frame/";
        Open(g, 2, "UIOtherMigrationPanel");
        g.Do("click " + Panels + "UIOtherMigrationPanel(Clone)/Edit");
        const string length = "パスワードは\\n6文字以上12文字以下で\\n入力してください。";
        // There are four refusals: old password too short, new password too short, new password
        // equal to the old one, and a mismatched re-entry.
        foreach (var (old, pw, again, message) in new[] {
            ("abc", "newpw1", "newpw1", length), ("abc123", "new", "new", length),
            ("abc123", "abc123", "abc123", "パスワードが変更されていません。"), ("abc123", "newpw1", "newpw2", "確認パスワードが一致しません。") })
        {
            g.Do("type " + upd + "OldPassword " + old);
            g.Do("type " + upd + "Password " + pw);
            g.Do("type " + upd + "Reentry " + again);
            g.Do("click " + upd + "OkButton");
            Assert.Equal(message, g.ErrorBody());
        }
        // The close button dismisses the change dialog without sending anything.
        g.Do("click " + upd + "CloseButton");
        Assert.DoesNotContain("UIPassUpdateDlg", g.Show());
        // Neither request kind appears in the log after the recorded count.
        Assert.DoesNotContain(GameRun.Server.Log.Skip(logged), l => l.StartsWith("player/update_migration") || l.StartsWith("pr/order"));
    }
}
