// Gacha, shop and exchange, from launch through the host's scenes and the server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using GameServerStub;
using UnityEngine.Purchasing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

public class GachaShopTests
{
    /// <summary>
    /// Each path ends in a slash so a child name can be appended; the (Clone) segments are the
    /// names the panels and dialogs are created under.
    /// </summary>
    const string Panels = HomeTests.Panels, Dialogs = HomeTests.Dialogs, Home = HomeTests.Home;
    const string Gacha = Panels + "UIGachaPanel(Clone)/", Detail = Panels + "UIGachaDetailPanel(Clone)/", Result = Panels + "UIGachaResultPanel(Clone)/";
    const string Buy = Dialogs + "Gacha_Purchase_Dlg(Clone)/Frame/", Shop = Panels + "UIShopPanel(Clone)/";

    /// <summary>
    /// Gives null when the object is missing or has no Text, so an Assert.Equal against an expected
    /// string fails with a value instead of throwing.
    /// </summary>
    static string Text(string path) => Commands.Find(path)?.GetComponent<Text>()?.text;

    /// <summary>
    /// Paid coins go in Coin and free ones in FreeCoin; the write is made under the server's Lock,
    /// as the other direct player edits in these tests are.
    /// </summary>
    static void SetCoins(int coin, int free) { lock (GameRun.Server.Lock) { Me.Coin = coin; Me.FreeCoin = free; } }

    // The section's tutorial pages, shown once its data is in.
    static void Tutorial(GameRun g)
    {
        // CloseTutorials only clicks pages already in show, so this second of frames lets a first
        // visit's page appear before it looks.
        Simulation.Run(1);
        HomeTests.CloseTutorials(g);
    }

    static void OpenGacha(GameRun g)
    {
        g.Do("click " + Home + "footer_Container/btn_gacha");
        g.WaitFor("UIGachaPanel(Clone)");
        // The list fills after the panel appears; waiting up to ten simulated seconds for its
        // first item keeps the row clicks that follow from missing.
        Simulation.RunUntil(() => Active(Gacha + "List/ListItem(Clone)"), 10);
        Tutorial(g);
    }

    // Opens the n-th girl lottery's detail and presses 1x (mode 1), 10x (mode 2) or neither (0).
    static void Press(GameRun g, int row, int mode)
    {
        // The #n suffix picks the n-th child of that name, counting from 1.
        g.Do("click " + Gacha + "List/ListItem(Clone)#" + row + "/Banner");
        g.WaitFor("UIGachaDetailPanel(Clone)");
        // Any positive mode other than 1 presses the ten draw.
        if (mode > 0) g.Do("click " + Detail + (mode == 1 ? "BtnSingle" : "BtnMulti"));
        Simulation.Run(0.5);
    }

    // The result sequence from "next": door, book, card (tap it once it takes taps), premium scene; returns the cards' lines.
    static List<string> PlayResult(GameRun g, bool skip = false) => PlayResult(g, out _, skip);
    /// <summary>
    /// Each pass runs half a second and clicks at most one thing, in this order: skip (when asked),
    /// the premium scene, then the first visible card whose button still takes taps. The loop ends
    /// once the result list or close button is active, or after 200 passes, which is 100 simulated
    /// seconds.
    /// </summary>
    static List<string> PlayResult(GameRun g, out int premium, bool skip = false)
    {
        var lines = new List<string>(); premium = 0;
        Assert.Contains("clicked", g.Do("click " + Result + "btn_next"));
        for (int guard = 0; guard < 200; guard++)
        {
            Simulation.Run(0.5);
            if (Active(Result + "ResultList") || Active(Result + "btn_close")) break;
            if (skip && Active(Result + "btn_skip")) { g.Do("click " + Result + "btn_skip"); continue; }
            if (Active(Result + "premiumRare")) { premium++; g.Do("click " + Result + "premiumRare"); continue; }
            var card = Commands.Find(Result + "TenTimeGachaContainer")?.transform.Cast<Transform>()
                .FirstOrDefault(c => c.gameObject.activeSelf && c.Find("btn_card")?.GetComponent<Button>().enabled == true);
            if (card == null) continue;
            // The line is read before the click, so it is the card's text as tapped.
            var line = card.Find("Serif").GetComponent<Text>().text; var btn = card.Find("btn_card").GetComponent<Button>();
            // Example: with children Card, Other, Card, Card and the third one chosen, the
            // children before it hold one Card, so nth is 2.
            int nth = 1 + card.parent.Cast<Transform>().TakeWhile(c => c != card).Count(c => c.name == card.name);   // older cards keep the name
            g.Do("click " + Result + "TenTimeGachaContainer/" + card.name + "#" + nth + "/btn_card");
            // A card whose button turns off after the click counts as read. One still enabled is
            // found again and tapped on a later pass, and once disabled it is never picked again,
            // so no line is added twice.
            if (btn == null || !btn.enabled) lines.Add(line);
        }
        return lines;
    }

    [Fact]
    public void ListFilterDetailAndRates()
    {
        using var g = HomeTests.AtHome();
        OpenGacha(g);
        var shown = g.Show();
        // Two lotteries are active under the default tab and one under Boy.
        Assert.Equal(2, Commands.Find(Gacha + "List").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        Assert.Contains("期間限定：2025/12/01 ~ 2030/12/31", shown);
        g.Do("click " + Gacha + "Tabs/Boy");
        Assert.Equal(1, Commands.Find(Gacha + "List").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        g.Do("click " + Gacha + "Tabs/Girl");
        Press(g, 1, 0);
        Assert.Equal("×100", Text(Detail + "Costs/Single"));
        Assert.Equal("×1000", Text(Detail + "Costs/Multi"));
        Assert.False(Commands.Find(Detail + "Costs/Free").GetComponent<Image>().enabled);
        g.Do("click " + Detail + "BtnDetail");
        shown = g.WaitFor("UIGachaDetailDlg(Clone)");
        Assert.Contains("・特別な歌 春野ハル\\n・特別な歌 秋月アキ", shown);
        Assert.Contains("R ・・・・・・・・70%", shown);
        Assert.Contains("SSR   ・・・・・・5%", shown);
        g.Do("click " + Dialogs + "UIGachaDetailDlg(Clone)/Frame/CloseButton");
        g.Do("click " + Detail + "btn_close");
        g.Do("click " + Gacha + "List/ListItem(Clone)#2/Banner");
        // Only the second lottery shows the free mark, which is why FreeDraw uses row 2.
        Assert.True(Commands.Find(Detail + "Costs/Free").GetComponent<Image>().enabled);
    }

    [Fact]
    public void FreeDraw()
    {
        using var g = HomeTests.AtHome();
        OpenGacha(g);
        Press(g, 2, 1);
        Assert.Contains("無料で演技練習しますか？", g.Show());
        g.Do("click " + Dialogs + "FreeGacha/Frame/OkButton");
        g.WaitFor("UIGachaResultPanel(Clone)");
        Assert.Single(PlayResult(g));
        g.Do("click " + Result + "btn_close");
        g.WaitFor("UIGachaDetailPanel(Clone)");
        // The 300 coins given at sign-up are untouched by the free draw.
        Assert.Equal(300, Me.Total);
        Assert.Single(Me.Voices.Keys, v => v == 151 || v == 251);
    }

    [Fact]
    public void PaidSingleAndTenDraw()
    {
        using var g = HomeTests.AtHome();
        // With 150 paid and 1000 free coins, the buy dialog shows the 1150 total and 1050 after
        // the single draw's 100.
        SetCoins(150, 1000);
        int gifts = Me.Gifts.GetValueOrDefault(1), tickets = Me.PrTickets.Count;
        var rates = GameRun.Server.Data.Gachas[0];
        // These rates sit in the one in-process server's data shared by every test. The finally
        // puts back the 70/25/5 split even when a step fails. By then the single draw has been
        // made, and the later ten draw uses the restored rates.
        rates["r_per"] = rates["sr_per"] = "0"; rates["ssr_per"] = "100";   // the single draw is an SSR with a blank script
        try
        {
            OpenGacha(g);
            Press(g, 1, 1);
            Assert.Equal("1150", Text(Buy + "Content/Coin"));
            Assert.Equal("1050", Text(Buy + "Content/After"));
            g.Do("click " + Buy + "OkButton");
            g.WaitFor("UIGachaResultPanel(Clone)");
        }
        finally { rates["r_per"] = "70"; rates["sr_per"] = "25"; rates["ssr_per"] = "5"; }
        // The all-SSR draw has to reach the premium scene at least once and add one PR ticket.
        Assert.Single(PlayResult(g, out int premium));
        Assert.True(premium > 0);
        Assert.Equal(tickets + 1, Me.PrTickets.Count);
        g.Do("click " + Result + "btn_close");
        g.WaitFor("UIGachaDetailPanel(Clone)");
        Simulation.Run(1);
        Assert.Equal((50, 1000), (Me.Coin, Me.FreeCoin));   // paid coins go first
        Assert.Equal("1050", Text(Home + "header_Container/head/coin/num"));
        g.Do("click " + Detail + "BtnMulti");
        // The ten draw costs 1000 of the 1050 left, leaving 50. The 50 paid coins go first, so
        // Coin ends at 0 and FreeCoin at 50.
        Assert.Equal("50", Text(Buy + "Content/After"));
        g.Do("click " + Buy + "OkButton");
        g.WaitFor("UIGachaResultPanel(Clone)");
        // Ten lines, one per card, and ten items in the result list.
        Assert.Equal(10, PlayResult(g, skip: true).Count);
        Assert.Equal(10, Commands.Find(Result + "ResultList/Items").transform.childCount);
        // A tap on the result screen opens the bonus gift dialog, here showing one gift, which
        // adds one to gift 1.
        g.Do("tap 540 960");
        var shown = g.WaitFor("UIGachaGiftDlg(Clone)");
        Assert.Contains("×1", shown);
        g.Do("click " + Panels + "UIGachaGiftDlg(Clone)/btn_close");
        g.Do("click " + Result + "btn_close");
        g.WaitFor("UIGachaDetailPanel(Clone)");
        Simulation.Run(1);
        Assert.Equal((0, 50), (Me.Coin, Me.FreeCoin));
        Assert.Equal(gifts + 1, Me.Gifts[1]);
        g.Do("click " + Detail + "btn_close");
        g.Do("click " + Gacha + "btn_close");
        // Once both panels are closed, home's header shows the 50 coins left.
        Simulation.Run(1);
        Assert.False(Active(Gacha));
        Assert.True(Active(Home + "footer_Container/btn_gacha"));
        Assert.Equal("50", Text(Home + "header_Container/head/coin/num"));
    }

    [Fact]
    public void TooFewCoinsLeadsToShop()
    {
        using var g = HomeTests.AtHome();
        OpenGacha(g);
        // 300 coins fall short of the ten draw's 1000, so OK hides. Cancel, relabelled as a buy
        // button, leads to the shop with nothing spent.
        Press(g, 1, 2);
        Assert.True(Active(Buy + "Warning"));
        Assert.False(Active(Buy + "OkButton"));
        Assert.Equal("購入する", Text(Buy + "CancelButton/Text"));
        g.Do("click " + Buy + "CancelButton");
        g.WaitFor("UIShopPanel(Clone)");
        Assert.Equal(300, Me.Total);
    }

    /// <summary>
    /// Both constants take an index or a field name appended.
    /// </summary>
    const string Cell = Shop + "Scroll/Contents/Prefabs/Shop/UIDiaTopCell#", Age = Dialogs + "UIAgeConfirmDlg(Clone)/Frame/";

    static void OpenShop(GameRun g)
    {
        g.Do("click " + Home + "header_Container/head/btn_add");
        // Waiting on the cell rather than the panel means the product list has loaded.
        g.WaitFor("UIDiaTopCell");
    }

    [Fact]
    public void ShopAgeLimitAndUnpaidPurchase()
    {
        using var g = HomeTests.AtHome();
        int logged = GameRun.Server.Log.Count;
        OpenShop(g);
        Assert.Contains("こえ玉購入", g.Show());
        Assert.Equal(new[] { "120円", "610円", "1220円" }, Enumerable.Range(1, 3).Select(i => Text(Cell + i + "/Btn/Amount")));
        // This is the 610 yen product. With no shop birthday kept yet, the age dialog comes first.
        g.Do("click " + Cell + "2/Btn");
        g.WaitFor("UIAgeConfirmDlg(Clone)");
        g.Do("type " + Age + "Year 2000");
        g.Do("type " + Age + "Month 13");
        g.Do("type " + Age + "Day 1");
        // Month 13 is refused in the client, and the dialog stays open for a retry.
        g.Do("click " + Age + "OkButton");
        Assert.Equal("日付が不正です。", g.ErrorBody());    // a bad date is refused
        Assert.True(Active(Age));
        g.Do("type " + Age + "Month 5");
        g.Do("click " + Age + "OkButton");
        // The birthday is kept and the limit check is sent, but no payment goes through, so no
        // coins are credited and no update_coin request is made.
        g.WaitFor("購入に失敗しました");
        // GameServer's ChargeLimit stores a birthday only while none is kept, so this first valid
        // one stays with the player.
        Assert.Equal("2000/05/01", Me.ShopBirthday);
        Assert.Equal(300, Me.Total);
        Assert.Contains(GameRun.Server.Log.Skip(logged), l => l.StartsWith("charge/limit") && l.Contains("610"));
        Assert.DoesNotContain(GameRun.Server.Log.Skip(logged), l => l.StartsWith("charge/update_coin"));
        g.Do("click " + Dialogs + "Payment-Buy-Dialog/Frame/OkButton");
        g.Do("click " + Cell + "1/Btn");             // the birthday is known now: no age dialog
        g.WaitFor("購入に失敗しました");
        Assert.False(Active(Age));
        Assert.Equal("300", Text(Home + "header_Container/head/coin/num"));
    }

    const string Exchange = Panels + "UIExchangePanel(Clone)/", Row = Exchange + "Scroll/Contents/Prefabs/Other/Exchange/UIExchangeItem#";

    static void OpenExchange(GameRun g)
    {
        g.Do("click " + Home + "footer_Container/btn_other");
        g.WaitFor("UIOtherTopPanel(Clone)");
        var items = Commands.Find(Panels + "UIOtherTopPanel(Clone)/Scroll/Content").transform.Cast<Transform>().ToList();
        // n is the 1-based position of the item titled with the exchange category.
        int n = 1 + items.FindIndex(t => t.Find("txt_title").GetComponent<Text>().text == Constants.GeneralConstants.OtherCategory.EXCHANGE);
        g.Do("click " + Panels + "UIOtherTopPanel(Clone)/Scroll/Content/item(Clone)#" + n);
        g.WaitFor("UIExchangeItem");
        Tutorial(g);
    }

    /// <summary>
    /// A row without a CanvasGroup counts as usable, because null?.interactable is null, which is
    /// not false.
    /// </summary>
    static bool Usable(string row) => Commands.Find(row + "/Item").GetComponent<CanvasGroup>()?.interactable != false;

    [Fact]
    public void ExchangeAVoice()
    {
        using var g = HomeTests.AtHome();
        // One clip and voice 261 already owned give the three row states checked below.
        lock (GameRun.Server.Lock) { Me.Clips = 1; Me.Voices[261] = 0; }
        OpenExchange(g);
        Assert.Equal("×1", Text(Exchange + "Clips/Text"));
        Assert.StartsWith("期間限定：", Text(Exchange + "Term"));
        Assert.True(Usable(Row + 1));                               // 161 costs 1: affordable
        Assert.True(Commands.Find(Row + "2/Item/Exchanged").GetComponent<Text>().enabled);   // 261 owned
        Assert.False(Usable(Row + 2));
        Assert.False(Usable(Row + 3));                              // 361 costs 2: greyed
        Assert.Equal(Color.gray, Commands.Find(Row + "3/Item/Btn/Cost").GetComponent<Text>().color);
        g.Do("click " + Row + "1/Item/Btn");
        Assert.Equal("0", Text(Dialogs + "UIExchange_Dlg(Clone)/Frame/After"));
        g.Do("click " + Dialogs + "UIExchange_Dlg(Clone)/Frame/OkButton");
        g.WaitFor("交換完了しました。");
        Assert.Equal("×0", Text(Exchange + "Clips/Text"));
        Assert.True(Commands.Find(Row + "1/Item/Exchanged").GetComponent<Text>().enabled);
        Assert.False(Usable(Row + 1));
        // The exchanged row stays in the list, now marked.
        Assert.Equal(3, Commands.Find(Exchange + "Scroll/Contents").transform.Cast<Transform>().Count(t => t != null));
        Assert.True(Me.Voices.ContainsKey(161));
        Assert.Equal(0, Me.Clips);
    }

    // Test-only: the store hands back a paid purchase of `id` that was cut off before the server saw it
    // (the store stand-in itself never pays; Product's receipt has an internal setter, as in Unity IAP).
    static void RedeliverPaidPurchase(string id)
    {
        // The non-public flags reach the internal constructors of Product and PurchaseEventArgs.
        const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var product = (Product)Activator.CreateInstance(typeof(Product), F, null, new object[] { Purchaser.Ins.storeController.products.WithID(id).definition }, null);
        // Each call gets a new transaction id; a Guid in N format is 32 hex digits.
        var tid = "GPA." + Guid.NewGuid().ToString("N");
        // The payload nests a JSON string inside JSON: json holds orderId and productId, next to a
        // signature.
        var payload = JsonSerializer.Serialize(new { json = JsonSerializer.Serialize(new { orderId = tid, productId = id }), signature = "test" });
        typeof(Product).GetProperty("transactionID").SetValue(product, tid);
        // The receipt wraps Store, TransactionID and Payload; the same tid is set as the product's
        // transactionID and appears as the orderId.
        typeof(Product).GetProperty("receipt").SetValue(product, JsonSerializer.Serialize(new { Store = GooglePlay.Name, TransactionID = tid, Payload = payload }));
        // Handing the event straight to ProcessPurchase plays the part of the store delivering it.
        Purchaser.Ins.ProcessPurchase((PurchaseEventArgs)Activator.CreateInstance(typeof(PurchaseEventArgs), F, null, new object[] { product }, null));
    }

    [Fact]
    public void RestoreAnInterruptedPurchase()
    {
        using var g = HomeTests.AtHome();
        int logged = GameRun.Server.Log.Count;
        // The store controller must be set up before its product list is read.
        Simulation.RunUntil(() => Purchaser.IsInitialized, 5);
        RedeliverPaidPurchase("sample.koedama.610");
        // The redelivered purchase is not sent by itself. Pressing the shop button finds it and
        // asks to restore.
        Assert.DoesNotContain(GameRun.Server.Log.Skip(logged), l => l.StartsWith("charge/update_coin"));
        g.Do("click " + Home + "header_Container/head/btn_add");
        g.WaitFor("中断された購入処理があるため");
        g.Do("click " + Dialogs + "Restore/Frame/OkButton");
        g.WaitFor("購入処理が完了しました。");
        // The total rises from 300 to 950, a gain of 650 coins. GameServer's CoinsOf takes the
        // first number in the product name, while ChargedThisMonth adds the 610 yen price.
        Assert.Equal(950, Me.Total);
        Assert.Equal(610, Me.ChargedThisMonth);
        Assert.Equal("950", Text(Home + "header_Container/head/coin/num"));
        // Nothing is left waiting to be restored.
        Assert.False(Purchaser.Ins.CheckRestoreProduct());
    }

    [Fact]
    public void TenDrawWithoutGiftsStillCloses()
    {
        using var g = HomeTests.AtHome();
        // 1000 paid coins pay for the ten draw exactly.
        SetCoins(1000, 0);
        lock (GameRun.Server.Lock) Me.Gifts[1] = 99;                       // at its maximum: no bonus gift
        OpenGacha(g);
        Press(g, 1, 2);
        g.Do("click " + Buy + "OkButton");
        g.WaitFor("UIGachaResultPanel(Clone)");
        Assert.Equal(10, PlayResult(g, skip: true).Count);
        // With gift 1 at its maximum the tap opens no gift dialog, and closing still returns to
        // the detail panel.
        g.Do("tap 540 960");
        Simulation.Run(0.5);
        Assert.False(Active(Panels + "UIGachaGiftDlg(Clone)"));
        g.Do("click " + Result + "btn_close");
        g.WaitFor("UIGachaDetailPanel(Clone)");
    }

    [Fact]
    public void ShopLimit()
    {
        // The shop's branch: over the month's limit, a purchase stops at the limit dialog before the store.
        var s = GameRun.Server;
        using var g = HomeTests.AtHome();
        // Setting ChargeMonth to this month keeps GameServer's NewMonth from zeroing the 4950
        // already charged.
        lock (s.Lock) { Me.ChargeMonth = GameServer.Month(s.Now); Me.ChargedThisMonth = 4950; }
        OpenShop(g);
        g.Do("click " + Cell + "1/Btn");
        g.WaitFor("UIAgeConfirmDlg(Clone)");
        // For a 2015 birthday, MonthlyLimit gives 5000 yen while the player is under 16. 4950 +
        // 120 = 5070 is over it, so can_charge is false.
        foreach (var (f, v) in new[] { ("Year", "2015"), ("Month", "1"), ("Day", "1") }) g.Do("type " + Age + f + " " + v);
        g.Do("click " + Age + "OkButton");
        g.WaitFor("今月の課金上限を超えてしまうため");
        // The store is never reached, so neither its failure message nor any new coins appear.
        Assert.DoesNotContain("購入に失敗しました", g.Show());
        Assert.Equal(300, Me.Total);
    }
}
