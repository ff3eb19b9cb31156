// Stand-in for the game server's present box and notice (information) API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStub
{
    public class Present { public int Id, RewardType, RewardId, Num, GetAt; public long EndAt; public string Title; public bool Received; }

    public class Notice
    {
        public int Id, InfoType = 1, FormatType = 1, StartAt;
        public string Title, Desc1 = "", Desc2 = "", Url = "", UrlTxt = "", ListBanner = "", Banner = "", Desc1Image = "", Desc2Image = "";
        public IEnumerable<string> Images => new[] { ListBanner, Banner, Desc1Image, Desc2Image }.Where(s => s != "");
        public JsonObject Json() => new JsonObject
        {
            ["id"] = Id, ["info_type"] = InfoType, ["format_type"] = FormatType, ["title"] = Title, ["description1"] = Desc1, ["description2"] = Desc2,
            ["url"] = Url, ["url_txt"] = UrlTxt, ["start_at"] = StartAt, ["list_banner_image"] = ListBanner, ["banner_image"] = Banner,
            ["desc1_image"] = Desc1Image, ["desc2_image"] = Desc2Image
        };
    }

    public partial class GameServer
    {
        // Reward types of a present: 1 coins (free), 2 gift, 3 voice, 4 PR ticket (reward_id = m_pr id).
        public const int RewardCoin = 1, RewardGift = 2, RewardVoice = 3, RewardPr = 4;

        void RegisterPresent()
        {
            Route("presentbox/list", r => { r.Update["presentbox_list"] = PresentList(r.Player); r.Update["presentbox_num"] = OpenPresents(r.Player).Count(); r.Update["player_gift_item_list"] = GiftList(r.Player); });
            Route("presentbox/receive", Receive);
            Route("information/list", r => r.Update["information_list"] = new JsonArray(VisibleNotices(r.Player).Select(n => (JsonNode)n.Json()).ToArray()));
        }

        public IEnumerable<Present> OpenPresents(PlayerState p) => p.Presents.Where(x => !x.Received && (x.EndAt == 0 || x.EndAt > Now));

        public JsonArray PresentList(PlayerState p) => new JsonArray(OpenPresents(p).Select(x => (JsonNode)new JsonObject
        {
            ["id"] = x.Id, ["title"] = x.Title, ["reward_type"] = x.RewardType, ["reward_id"] = x.RewardId, ["num"] = x.Num, ["end_at"] = x.EndAt, ["get_at"] = x.GetAt
        }).ToArray());

        public Present AddPresent(PlayerState p, string title, int type, int id, int num, int days)
        {
            var x = new Present { Id = NewId(), Title = title, RewardType = type, RewardId = id, Num = num, GetAt = Now, EndAt = days > 0 ? Now + days * 86400L : 0 };
            p.Presents.Add(x);
            return x;
        }

        void SamplePresents(PlayerState p)
        {
            AddPresent(p, "はじめてのプレゼント", RewardCoin, 0, 1000, 30);
            var g = Data.Gifts.FirstOrDefault();
            if (g != null) AddPresent(p, "ギフトのプレゼント", RewardGift, g.Id, 3, 30);
            var big = Data.Gifts.OrderBy(x => x.I("max_num")).FirstOrDefault();
            if (big != null) AddPresent(p, "たくさんのギフト", RewardGift, big.Id, big.I("max_num") + 5, 30);
            var v = Data.Voices.FirstOrDefault(x => x.I("m_character_id") == p.CurrentCharacter && x.I("category") == 1 && x.I("rarity") == 1);
            if (v != null) AddPresent(p, "ボイスのプレゼント", RewardVoice, v.Id, 1, 30);
            var pr = Data.PrFor(p.CurrentCharacter);
            if (pr != null) AddPresent(p, "白紙の台本", RewardPr, pr.Id, 1, 30);
        }

        void Receive(Req r)
        {
            var p = r.Player; int mode = r.Int("mode"), id = r.Int("id");
            var list = mode == 2 ? OpenPresents(p).ToList() : OpenPresents(p).Where(x => x.Id == id).ToList();
            if (mode == 1 && list.Count == 0) throw new ApiError(NotFound, "present not found");
            var addCoin = new JsonArray(); var addGift = new JsonArray(); var addVoice = new JsonArray(); var addPr = new JsonArray();
            int count = 0;
            foreach (var x in list)
            {
                switch (x.RewardType)
                {
                    case RewardCoin: p.FreeCoin += x.Num; addCoin.Add(new JsonObject { ["num"] = x.Num }); break;
                    case RewardGift:
                        var g = Data.Gift(x.RewardId);
                        int have = p.Gifts.GetValueOrDefault(x.RewardId);
                        if (g == null || have + x.Num > g.I("max_num"))
                        {
                            if (mode == 1) throw new ApiError(LimitReached, "gift limit");
                            continue;
                        }
                        p.Gifts[x.RewardId] = have + x.Num; addGift.Add(new JsonObject { ["m_gift_id"] = x.RewardId, ["num"] = x.Num }); break;
                    case RewardVoice:
                        if (p.Voices.ContainsKey(x.RewardId)) p.Clips += ClipsFor(x.RewardId); else p.Voices[x.RewardId] = 0;
                        addVoice.Add(new JsonObject { ["m_voice_id"] = x.RewardId }); break;
                    case RewardPr:
                        var pr = Data.Prs.FirstOrDefault(y => y.Id == x.RewardId);
                        for (int i = 0; i < Math.Max(1, x.Num); i++) { var t = AddTicket(p, pr?.I("m_character_id") ?? p.CurrentCharacter, 30); t.MPrId = x.RewardId; addPr.Add(new JsonObject { ["m_pr_id"] = x.RewardId, ["end_date"] = t.EndAt }); }
                        break;
                    default: continue;
                }
                x.Received = true; count++;
            }
            r.Api["receive_count"] = count;
            r.Api["add_coin"] = addCoin; r.Api["add_gift"] = addGift; r.Api["add_voice"] = addVoice; r.Api["add_pr"] = addPr;
            FullUpdate(r);
            r.Update["presentbox_list"] = PresentList(p);
        }

        void AddNotices()
        {
            int t0 = Now;
            Notices.Add(new Notice { Id = 1, InfoType = 1, StartAt = t0 - 3600, Title = "サービス開始のお知らせ", Desc1 = "いつも遊んでいただきありがとうございます。", Desc2 = "これからもよろしくお願いします。",
                ListBanner = "info_list_1.png", Banner = "info_banner_1.png", Desc1Image = "info_desc_1.png", Url = "https://example.com/", UrlTxt = "公式サイト" });
            Notices.Add(new Notice { Id = 2, InfoType = 2, StartAt = t0 - 1800, Title = "ガチャ開催中", Desc1 = "新しいボイスが登場しました。", ListBanner = "info_list_2.png", Banner = "info_banner_2.png" });
        }

        void AddPlayerNotice(PlayerState p) =>
            p.Notices.Add(new Notice { Id = NewId(), InfoType = 1, StartAt = Now, Title = $"{p.Name}さん、ようこそ", Desc1 = "プレゼントボックスに贈り物が届いています。", ListBanner = "info_list_welcome.png" });

        public IEnumerable<Notice> VisibleNotices(PlayerState p) =>
            Notices.Concat(p?.Notices ?? new List<Notice>()).Where(n => n.StartAt <= Now).OrderByDescending(n => n.StartAt);

        int InfoBadge(PlayerState p) => VisibleNotices(p).Select(n => n.StartAt).DefaultIfEmpty(0).Max();
    }
}
