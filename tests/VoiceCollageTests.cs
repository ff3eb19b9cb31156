// The character list, the main character, voice collages, the collage editor and the collection.
using System.Linq;
using GameServerStub;
using UnityEngine;
using Xunit;
using static GameRun;

public class VoiceCollageTests
{
    const string P = HomeTests.Panels, D = HomeTests.Dialogs, List = HomeTests.CharaList, Home = HomeTests.Home;
    const string Edit = P + "UIVoiceEditingPanel(Clone)/", Row = Edit + "foot/Scroll Rect /grid/Item_VoiceEditing(Clone)#";
    const string Add = P + "UIVoiceEditingAddPanel(Clone)/", Cell = Add + "Scroll Rect/GSR/content/item_", Cards = P + "UICardCollagePanel(Clone)/";

    // Runs until the voice source plays the clip (a voice starts after its motion's lead-in).
    static void Hears(string clip, double seconds = 5)
    {
        Simulation.RunUntil(() => Voice == clip && SoundManager.Instance.voiceSource.isPlaying, seconds);
        Assert.Equal(clip, Voice);
    }

    // A new player of 秋月アキ (2) on home, past the home tutorial; the server then counts the tutorial as seen.
    static GameRun Start()
    {
        var g = HomeTests.AtHome("プロデューサー", 2);
        Me.Tutorial = 1;
        return g;
    }

    // Home footer → the character list in voice (btn_voiceCollage) or collection (btn_cardCollage) mode.
    static string OpenList(GameRun g, string footer)
    {
        g.Do("click " + Home + "footer_Container/" + footer);
        return Settle(g);
    }

    // Runs until no request is in flight (the short loading overlay is gone); returns `show`.
    static string Settle(GameRun g)
    {
        string shown = null;
        Simulation.RunUntil(() => !(shown = g.Show()).Contains("UILoadingShort"), 30);
        return shown;
    }

    // Voice mode → the viewed character's collages.
    static string OpenCollages(GameRun g)
    {
        OpenList(g, "btn_voiceCollage");
        g.Do("click " + List + "container_footer/btn_voice");
        return g.WaitFor("UIVoiceEditingPanel(Clone)");
    }

    // Selects collage row n and opens the editor on it.
    static string OpenEditor(GameRun g, int n)
    {
        g.Do("click " + Row + n);
        g.Do("click " + Edit + "foot/btn_voiceEditor");
        return g.WaitFor("UIVoiceEditingAddPanel(Clone)");
    }

    // Opens slot s's voice list (tapping the slot) and picks list cell c (cell 0 empties the slot).
    static void Fill(GameRun g, int s, int c)
    {
        g.Do("click " + Add + "btns/slot" + s);
        g.Do("wait 0.6");
        g.Do("click " + Cell + c);
        g.Do("wait 0.6");
    }

    // A finished PR voice of the player's own ticket for character 2: its voice number.
    static string FinishedPr(string serif = "いつもありがとう")
    {
        var t = Me.PrTickets.First(x => x.CharacterId == 2);
        t.IsUsed = true;
        t.Detail = new PrDetail { Serif = serif, Description = "お礼", MotionId = 22 };
        GameRun.Server.ControlPr(t.Id, "finish", null);
        return t.Detail.VoiceNo;
    }

    static UIVoiceEditingPanel Collages => UIManager.Instance.GetUIPanel(UIPanelType.UIVoiceEditingPanel) as UIVoiceEditingPanel;

    // Both modes of the list show name, CV and description of the character at the wheel's front and play its voice on each turn.
    [Fact]
    public void CharacterList_BothModes_ShowEachCharacterAndPlayItsVoice()
    {
        using var g = Start();
        int logged = GameRun.Server.Log.Count;
        var shown = OpenList(g, "btn_voiceCollage");
        Assert.Contains("pr/list {}", GameRun.Server.Log.Skip(logged));
        Assert.Contains("txt_chara_name \"秋月アキ\"", shown);
        Assert.Contains("txt_chara_CVname \"CV : 見本かな\"", shown);
        Assert.True(Active(List + "container_footer/btn_voice") && !Active(List + "container_footer/btn_collection"));
        g.Do("click " + List + "btn_down");
        shown = g.Do("wait 1") + g.Show();
        Assert.Contains("txt_chara_name \"冬木トウヤ\"", shown);
        Assert.Contains("txt_chara_CVname \"CV : 見本しょう\"", shown);
        Assert.Contains("txt_chara_info \"穏やかな声の青年俳優。\"", shown);
        Assert.Contains("img_chara <illust_chara03>", shown);
        Hears("v304");
        g.Do("click " + List + "container_footer/btn_back");
        shown = OpenList(g, "btn_cardCollage");
        Assert.Contains("txt_chara_name \"秋月アキ\"", shown);
        Assert.True(Active(List + "container_footer/btn_collection") && !Active(List + "container_footer/btn_voice"));
        Assert.False(Active(List + "container_footer/btn_setting"));   // the main character is in front
        g.Do("click " + List + "btn_up");
        shown = g.Do("wait 1") + g.Show();
        Assert.Contains("txt_chara_name \"春野ハル\"", shown);
        Assert.Contains("txt_chara_info \"明るく元気な新人アイドル。\"", shown);
        Assert.True(Active(List + "container_footer/btn_setting"));
        Hears("v104");
    }

    // In collection mode the character in front becomes the main one: server, home model and background, dialog.
    [Fact]
    public void SetMainCharacter_ChangesHomeModelAndBackground()
    {
        using var g = Start();
        OpenList(g, "btn_cardCollage");
        g.Do("click " + List + "btn_down");
        g.Do("click " + List + "container_footer/btn_setting");
        var shown = g.WaitFor("CharacterChangeSucceededDlg");
        Assert.Contains("Body \"メイン担当に設定しました。\"", shown);
        Assert.Contains("BG <bg_chara03>", shown);
        Assert.False(Active(List + "container_footer/btn_setting"));
        Assert.Equal(3, Me.CurrentCharacter);
        g.Do("click " + D + "CharacterChangeSucceededDlg/Frame/OkButton");
        g.Do("click " + List + "container_footer/btn_back");
        shown = g.WaitFor("footer_Container");
        Assert.Contains("BG <bg_chara03>", shown);
        Assert.StartsWith("chara03", AnimController.GetCurrent().name);
        var models = GameObject.FindGameObjectWithTag("Live2dRoot").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name.StartsWith("chara")).Select(t => t.name);
        Assert.Equal(new[] { "chara03" }, models.Select(n => n.Substring(0, 7)));
    }

    // A character's collages: rename (once too long), play a saved one, reset it, extend the frames, and the shop when coins are short.
    [Fact]
    public void Collages_RenamePlayResetExtend_AndShopWhenShort()
    {
        using var g = Start();
        var mine = GameRun.Server.Collages(Me, 2);
        mine[0].Voices = "1_207|1_208";
        mine[1].Voices = "1_209|1_210";
        Me.FreeCoin = 150;
        var shown = OpenCollages(g);
        Assert.Contains("txt_voiceName \"ボイコラ3\"", shown);
        foreach (var name in new[] { "朝のあいさつを集めたボイコラ", "朝のあいさつ" })   // 14 characters, then a valid retry in the reopened dialog
        {
            g.Do("click " + Row + "1/btn_changeName");
            g.Do("type " + D + "UIChangeVoiceNameDialog(Clone)/Window/input_name " + name);
            g.Do("click " + D + "UIChangeVoiceNameDialog(Clone)/Window/OkButton");
            shown = Settle(g);
            if (name.Length <= 12) break;
            Assert.Equal("ボイコラ1", mine[0].Name);
            Assert.Contains("12文字以下", g.ErrorBody());
        }
        Assert.Contains("Body \"ボイコラ名を変更しました。\"", shown);
        Assert.DoesNotContain("UIChangeVoiceNameDialog", shown);
        g.Do("click " + D + "VoiceNameChangeDlg/Frame/OkButton");
        Assert.Contains("txt_voiceName \"朝のあいさつ\"", g.Show());
        Assert.Equal("朝のあいさつ", mine[0].Name);

        g.Do("click " + Row + "1/btn_play");
        Hears("v207");
        Assert.True(Active(Edit + "btn_back"));
        Hears("v208");
        Simulation.RunUntil(() => !Active(Edit + "btn_back"), 5);
        Assert.False(Active(Edit + "btn_back"));

        g.Do("click " + Row + "1");
        g.Do("click " + Edit + "foot/btn_remove");
        g.Do("click " + D + "RemoveItemDialog/Frame/OkButton");
        Assert.Contains("Body \"リセットしました。\"", Settle(g));
        g.Do("click " + D + "RemoveItemDialogComplete/Frame/OkButton");
        Assert.Equal("", mine[0].Voices);
        Assert.False(Active(Edit + "foot/btn_remove"));

        g.Do("click " + Edit + "foot/Scroll Rect /grid/btn_add");
        shown = g.Show();
        Assert.Contains("now_coin \"150\"", shown);
        Assert.Contains("later_coin \"50\"", shown);
        g.Do("click " + D + "ItemDialog/Window/okBtn");
        shown = Settle(g);
        Assert.Contains("txt_voiceName \"ボイコラ4\"", shown);
        Assert.Equal((4, 50), (mine.Count, Me.FreeCoin));
        Assert.Contains("num \"50\"", shown);
        Assert.Equal(new[] { 209, 210 }, Collages.voiceDic[mine[1].Id]);   // the reused row holds its voices once

        g.Do("click " + Edit + "foot/Scroll Rect /grid/btn_add");
        Assert.Contains("こえ玉が足りません", g.Show());
        g.Do("click " + D + "UIDialog(Clone)/Frame/CancelButton");
        Assert.Contains("UIShopPanel(Clone)", g.WaitFor("UIShopPanel(Clone)"));
        Assert.Equal(4, mine.Count);
    }

    // The editor fills slots with a finished PR voice, a free and an owned voice, previews, saves, and warns when leaving unsaved.
    [Fact]
    public void Editor_FillPreviewSave_AndUnsavedWarning()
    {
        using var g = Start();
        Me.Voices[251] = 1;
        var pr = FinishedPr();
        var mine = GameRun.Server.Collages(Me, 2);
        OpenCollages(g);
        var shown = OpenEditor(g, 2);
        Assert.False(Active(Add + "btn_play"));
        Fill(g, 1, 1);
        Fill(g, 2, 2);
        Fill(g, 3, 6);
        shown = g.Show();
        Assert.Contains("slot1 [toggle off]\n          num \"" + pr + "\"", shown);
        Assert.Contains("num \"02001\"", shown);
        Assert.Contains("num \"02051\"", shown);
        Assert.True(Active(Add + "btn_play"));

        g.Do("click " + Add + "btn_play");
        Assert.True(Active(Add + "btn_playBack") && !Active(Add + "btn_save"));
        Hears("pr_" + Me.PrTickets.First(t => t.Detail?.VoiceNo == pr).Id);
        Hears("v207");
        Hears("v251");
        Simulation.RunUntil(() => Active(Add + "btn_save"), 5);
        Assert.True(Active(Add + "btn_play") && !Active(Add + "btn_playBack"));

        g.Do("click " + Add + "btn_save");
        g.Do("click " + D + "SaveVoice/Frame/OkButton");
        shown = Settle(g);
        Assert.DoesNotContain("UIVoiceEditingAddPanel", shown);
        var id = Me.PrTickets.First(t => t.Detail?.VoiceNo == pr).Id;
        Assert.Equal($"2_{id}|1_207|1_251", mine[1].Voices);

        OpenEditor(g, 2);
        Fill(g, 4, 3);
        g.Do("click " + Add + "btn_back");
        Assert.Contains("ボイコラ未保存", g.Show());
        g.Do("click " + D + "IsSave/Frame/OkButton");
        Assert.DoesNotContain("UIVoiceEditingAddPanel", Settle(g));
        Assert.Equal($"2_{id}|1_207|1_251", mine[1].Voices);

        Simulation.RunUntil(() => !AnimController.GetCurrent().isPlaying, 5);   // the previewed voice has ended
        g.Do("click " + Row + "2/btn_play");   // the saved collage plays from the downloaded PR sound on
        Hears("pr_" + id);
        Hears("v207");
        Hears("v251");
        Simulation.RunUntil(() => !Active(Edit + "btn_back"), 5);

        g.Do("click " + Edit + "btn_close");   // back on the list: the next character has collages of its own
        g.Do("click " + List + "btn_down");
        g.Do("wait 1");
        g.Do("click " + List + "container_footer/btn_voice");
        shown = g.WaitFor("UIVoiceEditingPanel(Clone)");
        Assert.Contains("Bg <bg_chara03>", shown);
        g.Do("click " + Row + "2");
        Assert.False(Active(Edit + "foot/btn_remove"));   // nothing saved there
        Assert.Equal(new[] { "", "", "" }, GameRun.Server.Collages(Me, 3).Select(c => c.Voices));
        Assert.Equal($"2_{id}|1_207|1_251", mine[1].Voices);
    }

    // The collection shows cards of the finished PR voice and of free and owned voices, numbers for locked ones; a card plays.
    [Fact]
    public void Collection_CardsForOwned_NumbersForLocked_PlayACard()
    {
        using var g = Start();
        Me.Voices[251] = 1;   // drawn earlier: the next sign-in brings it
        var pr = FinishedPr();
        HomeTests.SignInToHome(g);
        OpenList(g, "btn_cardCollage");
        g.Do("click " + List + "container_footer/btn_collection");
        var shown = g.WaitFor("UICardCollagePanel(Clone)");
        var cards = shown.Substring(shown.IndexOf("content"));
        Assert.Equal(new[] { pr, "02001", "02002", "02003", "02004", "02051", "02052", "02053", "02061", "02071" },
            System.Text.RegularExpressions.Regex.Matches(cards, "txt_num \"([^\"]*)\"").Select(m => m.Groups[1].Value));
        Assert.Contains("txt_content \"雨の日も君となら楽しいね。\"", cards);
        Assert.Contains("rarityIcon <icon_card_r>", cards);
        Assert.DoesNotContain("星がきれいな夜だね。", cards);   // 02052 and on are locked: numbers only
        g.Do("click " + Cards + "SR/GSR/content/item_0");
        Hears("pr_" + Me.PrTickets.First(t => t.Detail?.VoiceNo == pr).Id);
        var list = Commands.Find(Cards + "SR").transform;
        Simulation.RunUntil(() => list.localPosition.y < -1000, 2);   // the list slides away while the card plays
        Assert.True(list.localPosition.y < -1000);
        Simulation.RunUntil(() => list.localPosition.y > -106, 5);
        g.Do("click " + Cards + "SR/GSR/content/item_5");
        Hears("v251");
        g.Do("wait 2");
        Assert.Equal(-105f, list.localPosition.y, 1);
        g.Do("click " + Cards + "btn_back");
        Assert.DoesNotContain("UICardCollagePanel", Settle(g));
    }

    // Play and save take two or more voices filled from slot 1 with no gap; the saved string lists them in slot order.
    [Fact]
    public void Slots_PlayAndSaveNeedTwoFromSlot1WithoutGap_SavedInSlotOrder()
    {
        using var g = Start();
        var mine = GameRun.Server.Collages(Me, 2);
        OpenCollages(g);
        OpenEditor(g, 3);
        foreach (var (slot, cell, playable) in new[] { (1, 2, false), (3, 3, false), (2, 4, true), (1, 0, false), (1, 1, true) })
        {
            Fill(g, slot, cell);
            Simulation.RunUntil(() => !AnimController.GetCurrent().isPlaying, 5);
            g.Do("click " + Add + "btn_play");
            var shown = g.Show();
            Assert.True(playable != shown.Contains("再生できません"), $"slot {slot} cell {cell}: {shown}");
            if (!playable)
            {
                g.Do("click " + D + "IsCannotPlay/Frame/OkButton");
                g.Do("click " + Add + "btn_save");
                g.Do("click " + D + "SaveVoice/Frame/OkButton");
                Assert.Contains("保存できません", g.Show());
                g.Do("click " + D + "IsCannotSave/Frame/OkButton");
                Assert.Equal("", mine[2].Voices);
            }
            else
            {
                Simulation.RunUntil(() => Active(Add + "btn_save"), 10);
                Assert.True(Active(Add + "btn_save"));
            }
        }
        g.Do("click " + Add + "btn_save");
        g.Do("click " + D + "SaveVoice/Frame/OkButton");
        Settle(g);
        Assert.Equal("1_207|1_210|1_209", mine[2].Voices);
    }

    // The collection and the editor's list show the free voices, the owned ones and the player's finished PR voices of this character;
    // the collection adds numbers for the locked ones; lines outside the collection, pending orders and other characters' PR voices never show.
    [Fact]
    public void CollectionAndEditorList_ShowFreeOwnedAndFinishedPr()
    {
        using var g = Start();
        Me.Voices[252] = 1; Me.Voices[271] = 1; Me.Voices[151] = 1;
        var pr = FinishedPr();
        var other = GameRun.Server.AddTicket(Me, 1, 30);
        other.IsUsed = true; other.Detail = new PrDetail { Serif = "ハルへの台詞", Description = "別人", MotionId = 11 };
        GameRun.Server.ControlPr(other.Id, "finish", null);
        var pending = GameRun.Server.AddTicket(Me, 2, 30);
        pending.IsUsed = true; pending.Detail = new PrDetail { Serif = "まだ収録中", Description = "保留", MotionId = 21 };
        HomeTests.SignInToHome(g);

        OpenList(g, "btn_cardCollage");
        g.Do("click " + List + "container_footer/btn_collection");
        var shown = g.WaitFor("UICardCollagePanel(Clone)");
        var cards = shown.Substring(shown.IndexOf("content"));
        string Nums(string part) => string.Join(" ", System.Text.RegularExpressions.Regex.Matches(part, "txt_num \"([^\"]*)\"").Select(m => m.Groups[1].Value));
        Assert.Equal(pr + " 02001 02002 02003 02004 02051 02052 02053 02061 02071", Nums(cards));
        foreach (var line in new[] { "いつもありがとう", "おはよう。朝のタップだね。", "星がきれいな夜だね。", "いつも応援ありがとうね。" }) Assert.Contains(line, cards);
        foreach (var line in new[] { "雨の日も君となら楽しいね。", "君だけに歌う特別な歌ね。", "ハルへの台詞", "まだ収録中", "どの子が気になるのね。" }) Assert.DoesNotContain(line, cards);
        Assert.Contains("rarityIcon <icon_card_sr>", cards);
        Assert.Contains("achievementIcon <icon_card_achievement>", cards);
        g.Do("click " + Cards + "btn_back");
        Settle(g);
        g.Do("click " + List + "container_footer/btn_back");

        OpenCollages(g);
        shown = OpenEditor(g, 1);
        Assert.Equal(pr + " 02001 02002 02003 02004 02052", Nums(shown.Substring(shown.IndexOf("GSR"))));   // a page of 7 cells, the delete cell first
        g.Do("click " + Add + "btns/slot1");
        g.Do("drag " + Add + "Scroll Rect/GSR 0 240");   // the list scrolls: its value-changed listener brings the next cell in
        shown = g.Show();
        Assert.Equal(pr + " 02001 02002 02003 02004 02052 02071", Nums(shown.Substring(shown.IndexOf("GSR"))));
    }
}
