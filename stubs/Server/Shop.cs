// Stand-in for the game server's gift and charge (coin purchase) API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServerStub
{
    public partial class GameServer
    {
        public static readonly int[] GiftSteps = { 1, 5, 10, 30 };
        public readonly HashSet<string> Receipts = new HashSet<string>();

        void RegisterShop()
        {
            Route("gift/give", GiveGift);
            Route("gift/buy", BuyGift);
            Route("charge/limit", ChargeLimit);
            Route("charge/update_coin", UpdateCoin);
        }

        Row GiftOf(Req r) => Data.Gift(r.Int("gift_id")) ?? throw new ApiError(NotFound, "no such gift");

        void GiveGift(Req r)
        {
            var p = r.Player; var g = GiftOf(r);
            if (p.Gifts.GetValueOrDefault(g.Id) <= 0) throw new ApiError(BadRequest, "gift not owned");
            p.Gifts[g.Id]--;
            p.GiftsGiven++;
            var ach = new JsonArray();
            int step = Array.IndexOf(GiftSteps, p.GiftsGiven);
            if (step >= 0)
            {
                Achieve(p, ach, "gift" + p.GiftsGiven, 4, p.GiftsGiven, $"ギフトを{p.GiftsGiven}回贈りました", step + 1 < GiftSteps.Length ? $"次は{GiftSteps[step + 1]}回" : "");
                // The first gift achievement unlocks the character's achievement voice (category 2).
                var v = Data.Voices.FirstOrDefault(x => x.I("m_character_id") == p.CurrentCharacter && x.I("category") == 2 && !p.Voices.ContainsKey(x.Id));
                if (step == 0 && v != null) p.Voices[v.Id] = 0;
            }
            r.Api["player_achievement"] = ach;
            FullUpdate(r);
        }

        void BuyGift(Req r)
        {
            var p = r.Player; var g = GiftOf(r);
            if (p.Gifts.GetValueOrDefault(g.Id) + 1 > g.I("max_num")) throw new ApiError(LimitReached, "gift limit");
            Pay(p, g.I("price"));
            p.Gifts[g.Id] = p.Gifts.GetValueOrDefault(g.Id) + 1;
            FullUpdate(r);
        }

        // Monthly limit by age: under 16 5000 yen, 16-19 10000 yen, 20 and over none.
        public int MonthlyLimit(PlayerState p)
        {
            int bd = p.ShopBirthday != null ? ParseBirthday(p.ShopBirthday) : p.Birthday;
            var b = DateTimeOffset.FromUnixTimeSeconds(bd).ToOffset(TimeSpan.FromHours(9));
            var n = DateTimeOffset.FromUnixTimeSeconds(Now).ToOffset(TimeSpan.FromHours(9));
            int age = n.Year - b.Year - (n.Month < b.Month || (n.Month == b.Month && n.Day < b.Day) ? 1 : 0);
            return age < 16 ? 5000 : age < 20 ? 10000 : int.MaxValue;
        }

        void ChargeLimit(Req r)
        {
            var p = r.Player; var bd = r.Str("birthday");
            if (!string.IsNullOrEmpty(bd) && p.ShopBirthday == null)
            {
                if (ParseBirthday(bd) == -1) throw new ApiError(BadRequest, "birthday");
                p.ShopBirthday = bd;
            }
            NewMonth(p);
            r.Api["can_charge"] = (long)p.ChargedThisMonth + r.Int("price") <= MonthlyLimit(p);
        }

        // A new month (JST) starts the month's charges again from 0.
        void NewMonth(PlayerState p)
        {
            if (p.ChargeMonth != Month(Now)) { p.ChargeMonth = Month(Now); p.ChargedThisMonth = 0; }
        }

        public int CoinsOf(Row product)
        {
            var m = Regex.Match(product.S("name"), "[0-9]+");
            return m.Success ? int.Parse(m.Value) : product.I("jpy_amount");
        }

        void UpdateCoin(Req r)
        {
            var p = r.Player;
            var product = Data.Products.FirstOrDefault(x => x.S("product_id") == r.Str("product_id")) ?? throw new ApiError(NotFound, "no such product");
            var receipt = new[] { r.Str("receipt"), r.Str("signed_data") }.FirstOrDefault(x => !string.IsNullOrEmpty(x));
            if (string.IsNullOrEmpty(receipt)) throw new ApiError(BadRequest, "no receipt");
            bool fresh = Receipts.Add(receipt);
            if (fresh)
            {
                NewMonth(p);
                p.Coin += CoinsOf(product);
                p.ChargedThisMonth += product.I("jpy_amount");
            }
            r.Api["receipt_status"] = fresh ? 1 : 0;
            FullUpdate(r);
        }
    }
}
