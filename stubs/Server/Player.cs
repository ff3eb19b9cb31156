// Stand-in for the game server's player API: systeminfo, signup, signin, migration, name, tutorial, main character.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServerStub
{
    public class PlayerState
    {
        public int Id, Coin, FreeCoin, CurrentCharacter, Tutorial, CreatedAt, LastLoginAt, FavSince, Birthday, Clips, GiftsGiven, PrNoticeStatus;
        public string DeviceId, PCode, Name, Pw, ShopBirthday;
        public int ChargeMonth, ChargedThisMonth;
        public Dictionary<int, int> Gifts = new Dictionary<int, int>();
        public Dictionary<int, int> Voices = new Dictionary<int, int>();   // voice id -> repeats drawn
        public List<Present> Presents = new List<Present>();
        public List<PrTicket> PrTickets = new List<PrTicket>();
        public Dictionary<int, List<Collage>> Collages = new Dictionary<int, List<Collage>>();
        public HashSet<string> Achieved = new HashSet<string>();
        public List<Notice> Notices = new List<Notice>();
        public int Total => Coin + FreeCoin;
    }

    public partial class GameServer
    {
        public const string DateFormat = "yyyy/MM/dd";

        void RegisterPlayer()
        {
            Route("systeminfo", SystemInfo, false);
            Route("player/signup", Signup, false);
            Route("player/migration", Migration, false);
            Route("player/signin", Signin);
            Route("player/update_migration", UpdateMigration);
            Route("player/updatename", r => { r.Player.Name = ValidName(r.Str("name")); });
            Route("player/tutorial", r => { r.Player.Tutorial = 1; });
            Route("player/character", r =>
            {
                int id = CharaOf(r);
                if (r.Player.CurrentCharacter != id) { r.Player.CurrentCharacter = id; r.Player.FavSince = Now; }
            });
        }

        void SystemInfo(Req r)
        {
            var dev = r.Header("device_id");
            if (!string.IsNullOrEmpty(dev)) Players.TryGetValue(dev, out r.Player);
            if (ResourceOutdated(r.Header("resource_version"))) throw new ApiError(ResourceUpdate, "resource update");
        }

        string ValidName(string name)
        {
            name = (name ?? "").Trim();
            if (name.Length < 1 || name.Length > 12) throw new ApiError(BadRequest, "name length");
            if (Data.T("m_ng_word").Any(w => w.S("name") != "" && name.Contains(w.S("name")))) throw new ApiError(BadRequest, "ng word");
            return name;
        }

        // Birthday "yyyy/MM/dd" (JST) -> unix seconds of its midnight in JST; -1 when not a past date.
        public int ParseBirthday(string s)
        {
            if (!DateTime.TryParseExact(s ?? "", DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return -1;
            var ts = (int)new DateTimeOffset(d, TimeSpan.FromHours(9)).ToUnixTimeSeconds();
            return ts > Now ? -1 : ts;
        }

        void Signup(Req r)
        {
            var name = ValidName(r.Str("name"));
            int chara = CharaOf(r);
            int bd = ParseBirthday(r.Str("birthday"));
            if (bd == -1) throw new ApiError(BadRequest, "birthday");
            var p = new PlayerState
            {
                Id = NewId(), DeviceId = Guid.NewGuid().ToString("N"), Name = name, CurrentCharacter = chara, Birthday = bd,
                CreatedAt = Now, FavSince = Now, FreeCoin = 300, ChargeMonth = Month(Now)
            };
            do p.PCode = Rng.Next(100000000, 999999999).ToString(); while (Players.Values.Any(x => x.PCode == p.PCode));
            p.Gifts[1] = 2; p.Gifts[2] = 1;
            AddTicket(p, chara, 30);
            SamplePresents(p);
            AddPlayerNotice(p);
            Players[p.DeviceId] = p;
            r.Player = p;
            r.Root["device_id"] = p.DeviceId;
            r.Api["device_id"] = p.DeviceId;
        }

        void Signin(Req r)
        {
            var p = r.Player;
            int last = p.LastLoginAt == 0 ? p.CreatedAt : p.LastLoginAt;
            int days = (Now - last) / 86400;
            var speak = new JsonArray();
            // Absence voices: the condition with the largest target_value (days) not above the days away.
            var absent = Data.Conditions.Where(c => c.I("target_type") == 1 && c.I("target_value") > 0 && days >= c.I("target_value")).OrderByDescending(c => c.I("target_value")).FirstOrDefault();
            int cond = absent != null ? absent.Id : (p.LastLoginAt == 0 || JstDay(last) != JstDay(Now) ? 1 : 0);
            if (cond != 0)
            {
                var vs = Data.VoicesOf(p.CurrentCharacter, cond);
                if (vs.Count > 0) speak.Add(new JsonObject { ["m_voice_id"] = vs[Rng.Next(vs.Count)].Id, ["condition_target_type"] = absent?.I("target_type") ?? 0 });
            }
            p.LastLoginAt = Now;
            var ach = new JsonArray();
            int favDays = (Now - p.FavSince) / 86400;
            foreach (var d in new[] { 1, 7, 30 })
                if (favDays >= d) Achieve(p, ach, $"fav{p.CurrentCharacter}_{d}", 5, d, $"{Data.Character(p.CurrentCharacter)?.S("name")}を{d}日間担当しました", d < 30 ? $"次は{(d == 1 ? 7 : 30)}日" : "");
            r.Api["model_speaking"] = speak;
            r.Api["player_achievement"] = ach;
            r.Api["pr_notice_status"] = p.PrNoticeStatus;
            p.PrNoticeStatus = 0;
            FullUpdate(r);
        }

        public void Achieve(PlayerState p, JsonArray list, string key, int type, int value, string text, string next)
        {
            if (!p.Achieved.Add(key)) return;
            list.Add(new JsonObject { ["display_text"] = text, ["display_next_text"] = next, ["action_type"] = type, ["value"] = value });
        }

        void Migration(Req r)
        {
            var code = r.Str("code"); var pw = r.Str("pw");
            var p = Players.Values.FirstOrDefault(x => x.PCode == code);
            if (p == null || p.Pw == null || p.Pw != pw) throw new ApiError(BadLogin, "migration failed");
            Players.Remove(p.DeviceId);
            p.DeviceId = Guid.NewGuid().ToString("N");
            Players[p.DeviceId] = p;
            r.Player = p;
            r.Api["device_id"] = p.DeviceId;
            FullUpdate(r);
        }

        void UpdateMigration(Req r)
        {
            var p = r.Player; var pw = r.Str("pw"); var old = r.Str("old_pw");
            string plain;
            try { plain = Encoding.UTF8.GetString(Convert.FromBase64String(pw ?? "")); } catch { throw new ApiError(BadRequest, "pw"); }
            if (plain.Length < 6 || plain.Length > 12) throw new ApiError(BadRequest, "pw length");
            if (p.Pw != null && p.Pw != old) throw new ApiError(WrongPassword, "old password");
            p.Pw = pw;
        }

        public static int JstDay(int ts) => (ts + 9 * 3600) / 86400;
        public static int Month(int ts) { var d = DateTimeOffset.FromUnixTimeSeconds(ts).ToOffset(TimeSpan.FromHours(9)); return d.Year * 100 + d.Month; }

        // Everything about the player that screens read from UPDATE_INFO.
        void FullUpdate(Req r)
        {
            var p = r.Player;
            r.Update["player"] = PlayerJson(p);
            r.Update["presentbox_num"] = OpenPresents(p).Count();
            r.Update["player_voice_list"] = VoiceList(p);
            r.Update["player_gift_item_list"] = GiftList(p);
            r.Update["player_pr_voice_list"] = PrList(p);
            r.Update["player_info"] = new JsonObject { ["clips_num"] = p.Clips };
        }

        public JsonObject PlayerJson(PlayerState p) => new JsonObject
        {
            ["id"] = p.Id, ["name"] = p.Name, ["platform"] = 1, ["device_id"] = p.DeviceId, ["created_at"] = p.CreatedAt, ["debug_player"] = false,
            ["p_code"] = p.PCode, ["coin"] = p.Coin, ["free_coin"] = p.FreeCoin, ["has_pw"] = p.Pw != null, ["current_m_character_id"] = p.CurrentCharacter,
            ["birthday"] = p.Birthday, ["birthday_shop"] = p.ShopBirthday == null ? 1 : 0, ["tutorial"] = p.Tutorial
        };

        public JsonArray VoiceList(PlayerState p) => new JsonArray(p.Voices.OrderBy(v => v.Key).Select(v => (JsonNode)new JsonObject { ["m_voice_id"] = v.Key, ["clips_num"] = v.Value }).ToArray());
        public JsonArray GiftList(PlayerState p) => new JsonArray(p.Gifts.OrderBy(v => v.Key).Select(v => (JsonNode)new JsonObject { ["m_gift_id"] = v.Key, ["num"] = v.Value }).ToArray());

        public JsonObject StateJson(PlayerState p)
        {
            var o = PlayerJson(p);
            o["clips_num"] = p.Clips; o["gifts_given"] = p.GiftsGiven; o["shop_birthday"] = p.ShopBirthday; o["charged_this_month"] = p.ChargedThisMonth;
            o["player_voice_list"] = VoiceList(p); o["player_gift_item_list"] = GiftList(p);
            o["presentbox_list"] = PresentList(p); o["player_pr_voice_list"] = PrList(p);
            o["voicecollage"] = new JsonObject(p.Collages.Select(kv => KeyValuePair.Create(kv.Key.ToString(), (JsonNode)CollageList(kv.Value))));
            return o;
        }
    }
}
