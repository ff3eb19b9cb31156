// Stand-in for the game server's lottery (gacha) and voice exchange API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStub
{
    public partial class GameServer
    {
        // Clips a repeated voice gives, by rarity 0..3.
        public static readonly int[] ClipsByRarity = { 1, 1, 2, 5 };
        public int ExchangeStart, ExchangeEnd;

        void RegisterGacha()
        {
            ExchangeStart = Now - 86400; ExchangeEnd = Now + 30 * 86400;
            Route("gacha/list", r => r.Update["gacha_list"] = GachaList());
            Route("gacha/do", DoGacha);
            Route("exchange/list", r => { FullUpdate(r); r.Update["voice_exchange"] = ExchangeJson(); });
            Route("exchange/voice", Exchange);
        }

        IEnumerable<Row> OpenGachas() =>
            Data.Gachas.Where(g => (g.I("start_time") == 0 || g.I("start_time") <= Now) && (g.I("end_time") == 0 || g.I("end_time") >= Now)).OrderBy(g => g.I("gacha_order"));

        JsonArray GachaList() => new JsonArray(OpenGachas().Select(g => (JsonNode)GachaJson(g)).ToArray());

        static JsonObject GachaJson(Row g)
        {
            var o = new JsonObject();
            foreach (var k in new[] { "id", "gender_type", "start_time", "end_time", "single_cost", "multi_cost", "r_per", "sr_per", "ssr_per", "gacha_order" }) o[k] = g.I(k);
            o["title"] = g.S("title");
            o["voice_list"] = new JsonArray(g.Ids("voice_list").Select(i => (JsonNode)i).ToArray());
            return o;
        }

        public int ClipsFor(int voiceId) => ClipsByRarity[Math.Clamp(Data.Voice(voiceId)?.I("rarity") ?? 0, 0, 3)];

        // Paid coins go first, then free ones.
        public void Pay(PlayerState p, int cost)
        {
            if (cost > p.Total) throw new ApiError(NotEnoughCoins, "not enough coins");
            int paid = Math.Min(p.Coin, cost);
            p.Coin -= paid; p.FreeCoin -= cost - paid;
        }

        // Rarity by the lottery's rates (percent), then a voice of that rarity from its list.
        public int Draw(Row g)
        {
            var ids = g.Ids("voice_list");
            int r = g.I("r_per"), sr = g.I("sr_per"), ssr = g.I("ssr_per");
            int roll = Rng.Next(Math.Max(1, r + sr + ssr));
            int rarity = roll < ssr ? 3 : roll < ssr + sr ? 2 : 1;
            var pool = ids.Where(i => (Data.Voice(i)?.I("rarity") ?? 1) == rarity).ToArray();
            if (pool.Length == 0) pool = ids;
            return pool[Rng.Next(pool.Length)];
        }

        void DoGacha(Req r)
        {
            var p = r.Player;
            var g = OpenGachas().FirstOrDefault(x => x.Id == r.Int("m_gacha_id")) ?? throw new ApiError(NotFound, "no such gacha");
            int mode = r.Int("mode");
            bool ten = mode == 2;
            if (!ten && mode != 1) throw new ApiError(BadRequest, "mode");
            if (g.Ids("voice_list").Length == 0) throw new ApiError(NotFound, "empty gacha");
            int cost = ten ? g.I("multi_cost") : g.I("single_cost");
            Pay(p, cost);
            var voices = new JsonArray(); var prs = new JsonArray(); var gifts = new JsonArray();
            for (int i = 0; i < (ten ? 10 : 1); i++)
            {
                int id = Draw(g), clips = 0;
                if (p.Voices.ContainsKey(id)) { p.Voices[id]++; clips = ClipsFor(id); p.Clips += clips; }
                else p.Voices[id] = 0;
                voices.Add(new JsonObject { ["m_voice_id"] = id, ["clips_num"] = clips });
                var v = Data.Voice(id);
                if (v?.I("rarity") == 3 && cost > 0) prs.Add(TicketJson(AddTicket(p, v.I("m_character_id"), 30))); // free draws give no blank script
            }
            var bonus = Data.Gifts.FirstOrDefault();
            if (ten && bonus != null && p.Gifts.GetValueOrDefault(bonus.Id) < bonus.I("max_num"))
            {
                p.Gifts[bonus.Id] = p.Gifts.GetValueOrDefault(bonus.Id) + 1;
                gifts.Add(new JsonObject { ["m_gift_id"] = bonus.Id, ["num"] = 1 });
            }
            r.Api["player_voice_list"] = voices; r.Api["player_pr_item_list"] = prs; r.Api["player_gift_item_list"] = gifts;
            FullUpdate(r);
            r.Update["gacha_list"] = GachaList();
        }

        JsonObject ExchangeJson() => new JsonObject
        {
            ["event_id"] = 1, ["start_time"] = ExchangeStart, ["end_time"] = ExchangeEnd,
            ["banner_resource_name"] = "banner_exchange", ["assetbundle_name"] = "banner_exchange.assetbundle",
            ["exchange_list"] = new JsonArray(Data.Exchanges.Select(e => (JsonNode)new JsonObject { ["m_voice_exchange_id"] = e.Id, ["m_voice_id"] = e.I("m_voice_id"), ["cost"] = e.I("cost") }).ToArray())
        };

        void Exchange(Req r)
        {
            var p = r.Player;
            var e = Data.Exchanges.FirstOrDefault(x => x.Id == r.Int("m_voice_exchange_id")) ?? throw new ApiError(NotFound, "no such exchange");
            if (Now < ExchangeStart || Now > ExchangeEnd) throw new ApiError(Expired, "exchange closed");
            int vid = e.I("m_voice_id");
            if (p.Voices.ContainsKey(vid)) throw new ApiError(BadRequest, "already owned");
            if (p.Clips < e.I("cost")) throw new ApiError(NotEnoughCoins, "not enough clips");
            p.Clips -= e.I("cost");
            p.Voices[vid] = 0;
            FullUpdate(r);
            r.Update["voice_exchange"] = ExchangeJson();
        }
    }
}
