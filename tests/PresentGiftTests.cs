// Presents, notices, speaking and gifts.
using System;
using System.IO;
using System.Linq;
using GameServerStub;
using UnityEngine;
using Xunit;
using static GameRun;

public class PresentGiftTests
{
    const string P = HomeTests.Panels, D = HomeTests.Dialogs, Home = HomeTests.Home;
    const string Box = P + "UIPresentPanel(Clone)/", Cell = Box + "Scroll/itemRoot/Prefabs/Home/Item/Item_presentBox";
    const string Info = P + "UIHomeInfoPanel(Clone)/", InfoCell = Info + "Scroll/Content/Prefabs/Home/UIHomeInfoCell", Detail = P + "UIHomeInfoDetailPanel(Clone)/";
    const string Speak = P + "UISpeakingPanel(Clone)/", Card = Speak + "speakingGrid/speakingItem(Clone)/", Copy = Speak + "performItem";
    const string Gifts = P + "UIGiftPanel(Clone)/background/";

    static string[] Calls(int from) => GameRun.Server.Log.Skip(from).ToArray();

    // Each test starts as a new player on home: character 2, 300 coins, gifts 日本酒 x2 and ワイン x1, five presents, a welcome notice.

    // Opens a panel from home and closes the tutorial pages its first visit shows.
    static string Open(GameRun g, string button, string panel) => HomeTests.OpenPanel(g, Home + button, panel);

    // A gift slot's name, count and price as `show` prints them.
    static string[] Slot(string shown, int i) =>
        shown.Split("gift_" + i + " ")[1].Split('\n').Skip(1).Where(l => l.Contains('"')).Take(3).Select(l => l.Split('"')[1]).ToArray();

    // The path of the shown present cell whose text holds `text` (received cells stay pooled, hidden, among them).
    static string CellWith(string text)
    {
        int n = 0;
        foreach (Transform c in Commands.Find(Box + "Scroll/itemRoot").transform)
        {
            n++;
            if (c.gameObject.activeSelf && c.Find("txt_des").GetComponent<UnityEngine.UI.Text>().text.Contains(text)) return Cell + "#" + n;
        }
        return null;
    }

    static Vector2 Anchored(string path) => ((RectTransform)Commands.Find(path).transform).anchoredPosition;

    // Receive one present, a gift over its limit refused on the client, receive all, then the empty list.
    [Fact]
    public void PresentBox_ReceiveOneThenAll_LimitDialog_EmptyText()
    {
        using var g = HomeTests.AtHome();
        var box = Open(g, "topright_container/btn_present", "UIPresentPanel(Clone)");
        Assert.Equal(5, box.Split("Item_presentBox").Length - 1);
        g.Do("click " + CellWith("こえだま") + "/btn_accept");
        Assert.Contains("Body \"プレゼントを1件\\n受け取りました。\"", g.WaitFor("GetItem"));
        Assert.Equal(1300, Me.Total);
        g.Do("click " + D + "GetItem/Frame/OkButton");

        int sent = GameRun.Server.Log.Count, tickets = Me.PrTickets.Count;
        g.Do("click " + CellWith("シャンパン") + "/btn_accept");   // x25, max_num 20
        Assert.Contains("Body \"アイテムの上限に達しています。\\n受け取ることができません。\"", g.WaitFor("上限達成"));
        Assert.Empty(Calls(sent));
        g.Do("click " + D + "OverNum/Frame/OkButton");

        g.Do("click " + Box + "btn_allReceive");
        var all = g.WaitFor("GetItem");
        Assert.Contains("Body \"プレゼントを3件\\n受け取りました。\"", all);
        Assert.Equal(new[] { "presentbox/receive {\"id\":0,\"mode\":2}" }, Calls(sent));
        Assert.Equal(1, all.Split("Item_presentBox").Length - 1);
        Assert.Contains("シャンパン x25個", all);
        Assert.Equal((5, tickets + 1), (Me.Gifts[1], Me.PrTickets.Count));
        g.Do("click " + D + "GetItem/Frame/OkButton");

        g.Do("click " + Box + "btn_close");
        lock (GameRun.Server.Lock) Me.Presents.Clear();
        var empty = Open(g, "topright_container/btn_present", "UIPresentPanel(Clone)");
        Assert.Contains("NoGetItemTxt \"受け取れるアイテムはありません。\"", empty);
        Assert.DoesNotContain("btn_allReceive", empty);
        g.Do("click " + Box + "btn_close");
        Assert.Contains("num \"1300\"", g.WaitFor("UIHomePanel(Clone)"));
        Assert.False(Commands.Find(Home + "topright_container/btn_present/badge_Icon").activeSelf);
    }

    // The notice list (kinds, dates, banners served by the resource server) and a detail with its link.
    [Fact]
    public void Notices_ListAndDetailWithLink()
    {
        using var g = HomeTests.AtHome();
        var list = Open(g, "topright_container/btn_message", "UIHomeInfoCell");
        Assert.Contains("TitleTxt \"お知らせ\"", list);
        Assert.Equal(new[] { "マネージャーさん、ようこそ", "ガチャ開催中", "サービス開始のお知らせ" },
            list.Split('\n').Where(l => l.Contains("TitleText")).Select(l => l.Split('"')[1]));
        Assert.Contains("KindText \"イベント\"", list);
        Assert.Contains("BodyImg <info_list_2.png>", list);
        Assert.True(File.Exists(Path.Combine(g.DataPath, "Images", "info_banner_1.png")));
        Assert.InRange(PlayerPrefs.GetInt("LastAccessedInfoAt"), GameRun.Server.Now - 60, GameRun.Server.Now + 5);

        g.Do("click " + InfoCell + "#3");
        var detail = g.WaitFor("UIHomeInfoDetailPanel(Clone)");
        foreach (var s in new[] { "KindText \"お知らせ\"", "bannerImg <info_banner_1.png>", "description1 \"いつも遊んでいただきありがとうございます。\"",
            "desc1 <info_desc_1.png>", "description2 \"これからもよろしくお願いします。\"", "urlTxt \"公式サイト\"" })
            Assert.Contains(s, detail);
        Assert.DoesNotContain("desc2 <", detail);
        g.Do("click " + Detail + "Scroll/Content/link/url");
        Assert.Equal("https://example.com/", Application.OpenedUrl);
        g.Do("click " + Detail + "btn_close");
        g.Do("wait 0.5");

        g.Do("click " + InfoCell + "#2");
        g.Do("wait 0.5");
        var second = g.Show();
        Assert.Contains("description1 \"新しいボイスが登場しました。\"", second);
        Assert.DoesNotContain("urlTxt", second);
    }

    // A line card dropped beside the character comes back; dropped on it, a voice of its condition plays with typed text.
    [Fact]
    public void Speaking_CardOnCharacterSpeaks_MissReturns()
    {
        using var g = HomeTests.AtHome();
        var panel = Open(g, "btn_speaking", "UISpeakingPanel(Clone)");
        foreach (var line in new[] { "今日もがんばろう", "一緒に歌おう", "ちょっと休憩しよう", "また明日" }) Assert.Contains(line, panel);
        g.Do("click " + Card + "item_2");
        g.Do("wait 0.5");
        Assert.Contains("txt_speaking \"一緒に歌おう\"", g.Show().Split("performItem")[1]);
        var home = Anchored(Copy);

        g.Do("drag " + Copy + " 0 950");   // just below the drop area
        g.Do("wait 0.5");
        Assert.Equal(home, Anchored(Copy));
        Assert.NotEqual("v236", Voice);
        Assert.True(Commands.Find(Speak + "btn_close").activeInHierarchy);

        g.Do("drag " + Copy + " 0 1100");
        Assert.False(Commands.Find(Speak.TrimEnd('/')).GetComponent<CanvasGroup>().blocksRaycasts);
        Assert.False(Commands.Find(Speak + "btn_close").activeInHierarchy);
        Assert.DoesNotContain("一緒に歌おうね。", g.Show());
        g.WaitFor("txt_chara_chat \"一緒に歌おうね。\"", 5);
        Assert.Equal("v236", Voice);   // condition 36 of character 2
        g.Do("wait 1");
        var after = g.Show();
        Assert.Contains("item_2 <speaking_item_deselect>", after);
        Assert.True(Commands.Find(Speak.TrimEnd('/')).GetComponent<CanvasGroup>().blocksRaycasts);
        g.Do("click " + Speak + "btn_close");
        Assert.Contains("txt_name", g.Show());
    }

    // Give an owned gift by dragging it onto the character; buy one with enough coins; with too few, the shop.
    [Fact]
    public void Gifts_GiveByDrag_BuyConfirm_NotEnoughCoinsLeadsToShop()
    {
        using var g = HomeTests.AtHome();
        var panel = Open(g, "footer_Container/btn_gift", "UIGiftPanel(Clone)");
        Assert.Equal(new[] { "日本酒", "2", "100" }, Slot(panel, 1));
        Assert.Equal(new[] { "シャンパン", "0", "500" }, Slot(panel, 4));

        int sent = GameRun.Server.Log.Count;
        g.Do("drag " + Gifts + "gift_1 405 1200");
        Assert.Contains("txt_chara_chat \"日本酒をありがとうね。\"", g.WaitFor("日本酒をありがとうね。", 5));
        Assert.Equal(new[] { "gift/give {\"gift_id\":1}" }, Calls(sent));
        Assert.Equal(1, Me.Gifts[1]);
        Assert.Equal("1", Slot(g.Show(), 1)[1]);
        Assert.Equal(new Vector2(-405, -700), Anchored(Gifts + "gift_1"));
        g.Do("wait 2");

        g.Do("click " + Gifts + "gift_3");   // ウイスキー, 300 coins, none owned
        var confirm = g.WaitFor("UIShopConfirmDlg(Clone)");
        Assert.Contains("ExistText \"ウイスキーを所持していません。\\n購入しますか？\"", confirm);
        Assert.Contains("HaveGameNumText \"300\"", confirm);
        Assert.Contains("AfterGemText \"0\"", confirm);
        g.Do("click " + D + "UIShopConfirmDlg(Clone)/Frame/OkButton");
        g.Do("wait 1");
        Assert.Equal((1, 0), (Me.Gifts[3], Me.Total));
        var bought = g.Show();
        Assert.Equal("1", Slot(bought, 3)[1]);
        Assert.Contains("num \"0\"", bought.Split("coin <icon_coin>")[1].Split('\n')[1]);

        g.Do("click " + Gifts + "gift_4");   // シャンパン, 500 coins
        var nodia = g.WaitFor("UINoDia(Clone)");
        Assert.Contains("ErrorText \"こえ玉を所持していません。\"", nodia);
        Assert.Contains("ExistText \"シャンパンを所持していません。\\n購入しますか？\"", nodia);
        g.Do("click " + D + "UINoDia(Clone)/Frame/OkButton");
        g.WaitFor("UIShopPanel(Clone)");
    }

    // Reward text by present type: 1 coins, 2 gift name, 3 the voice line (cut at 15), 4 the PR script name; titles cut at 20.
    [Fact]
    public void PresentRewardTexts_ByType()
    {
        using var g = HomeTests.AtHome();
        lock (GameRun.Server.Lock)
        {
            Me.Presents.Clear();
            GameRun.Server.AddPresent(Me, "とても長いタイトルのプレゼントです。本当に長いです。", GameServer.RewardCoin, 0, 50, 1);
            GameRun.Server.AddPresent(Me, "ギフト", GameServer.RewardGift, 3, 2, 1);
            GameRun.Server.AddPresent(Me, "ボイス", GameServer.RewardVoice, 236, 1, 1);
            GameRun.Server.AddPresent(Me, "台本", GameServer.RewardPr, 1, 2, 1);
        }
        Open(g, "topright_container/btn_present", "UIPresentPanel(Clone)");
        var box = g.WaitFor("txt_des \"とても長いタイトルのプレゼントです。本...\\nこえだま x50個\"");   // the list comes with the server's reply
        Assert.Contains("icon <icon_koedama>", box);
        Assert.Contains("txt_des \"ギフト\\nウイスキー x2個\"", box);
        Assert.Contains("icon <icon_gift03>", box);
        Assert.Contains("txt_des \"ボイス\\n一緒に歌おうね。\"", box);
        Assert.Contains("icon <icon_chara02>", box);
        Assert.Contains("txt_des \"台本\\n春野ハルの白紙の台本 x2個\"", box);
        Assert.Contains("icon <icon_pr_ticket>", box);
        Assert.Contains("受取期限 " + Utility.TimestampToString(GameRun.Server.Now + 86400L, "yyyy/MM/dd HH:mm") + "まで", box);
    }

    // Gift limit: held + num up to max_num is received; one more is skipped by receive-all.
    [Fact]
    public void GiftLimit_UpToMaxReceived_ServerSkipsOverMaxInReceiveAll()
    {
        using var g = HomeTests.AtHome();
        lock (GameRun.Server.Lock)
        {
            Me.Presents.Clear();
            Me.Gifts[4] = 15;   // シャンパン, max_num 20
            GameRun.Server.AddPresent(Me, "六本", GameServer.RewardGift, 4, 6, 1);
            GameRun.Server.AddPresent(Me, "五本", GameServer.RewardGift, 4, 5, 1);
        }
        Open(g, "topright_container/btn_present", "UIPresentPanel(Clone)");
        g.Do("click " + Cell + "#2/btn_accept");
        Assert.Contains("プレゼントを1件", g.WaitFor("GetItem"));
        Assert.Equal(20, Me.Gifts[4]);
        g.Do("click " + D + "GetItem/Frame/OkButton");
        g.Do("click " + Box + "btn_allReceive");
        Assert.Contains("Body \"受け取れるアイテムが\\nありません。\"", g.WaitFor("エラー"));
        Assert.Equal(20, Me.Gifts[4]);
        Assert.Contains("六本", g.Show());
    }

    // Drop areas: a line card counts at anchored x in (-200, 200), y in (400, 900) of the panel; a gift inside
    // y 30-100 % of the screen and x 22-78 % of a centred 9:16 width. Outside, nothing is sent or played.
    [Fact]
    public void DropAreas_SpeakingAndGift()
    {
        using var g = HomeTests.AtHome();
        Open(g, "btn_speaking", "UISpeakingPanel(Clone)");
        g.Do("click " + Card + "item_2");   // the card's copy sits at anchored y -590
        g.Do("wait 0.5");
        g.Do("drag " + Copy + " 0 1520");   // above the area (just below it: Speaking_CardOnCharacterSpeaks_MissReturns)
        g.Do("wait 0.5");
        Assert.NotEqual("v236", Voice);
        g.Do("drag " + Copy + " 0 1450");
        g.Do("wait 3");
        Assert.Equal("v236", Voice);
        g.Do("click " + Speak + "btn_close");
        g.Do("wait 1");

        Open(g, "footer_Container/btn_gift", "UIGiftPanel(Clone)");
        int sent = GameRun.Server.Log.Count;
        foreach (var (dx, dy) in new[] { (150, 1000), (640, 1000), (405, 400) })   // slot centre (-30, -33): x 120 / 610, y 367 miss
            g.Do("drag " + Gifts + "gift_1 " + dx + " " + dy);
        g.Do("wait 1");
        Assert.Empty(Calls(sent));
        g.Do("drag " + Gifts + "gift_1 250 500");
        g.Do("wait 1");
        Assert.Equal(new[] { "gift/give {\"gift_id\":1}" }, Calls(sent));
    }
}
