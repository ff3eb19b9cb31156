// Stand-in for the game server's PR script API: tickets (blank scripts), orders, and finishing/rejecting orders from /control/pr.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStub
{
    public class PrDetail { public string VoiceNo = "", Serif, Description, ResultDesc = "", ResourceCode = ""; public int Status, MotionId, UpdatedAt; }
    public class PrTicket { public int Id, MPrId, CharacterId, EndAt, OrderAt; public bool IsUsed; public PrDetail Detail; }

    public partial class GameServer
    {
        // Order status in detail.status: 0 ordered (pending), 1 finished, 2 rejected (may be written again).
        public const int PrPending = 0, PrFinished = 1, PrRejected = 2;

        void RegisterPr()
        {
            Route("pr/list", r => r.Update["player_pr_voice_list"] = PrList(r.Player));
            Route("pr/order", Order);
        }

        public PrTicket AddTicket(PlayerState p, int chara, int days)
        {
            var t = new PrTicket { Id = NewId(), MPrId = Data.PrFor(chara)?.Id ?? 0, CharacterId = chara, EndAt = Now + days * 86400 };
            p.PrTickets.Add(t);
            return t;
        }

        public static JsonObject TicketJson(PrTicket t) => new JsonObject
        {
            ["id"] = t.Id, ["m_pr_id"] = t.MPrId, ["m_character_id"] = t.CharacterId, ["end_at"] = t.EndAt, ["is_used"] = t.IsUsed, ["order_at"] = t.OrderAt,
            ["detail"] = DetailJson(t.Detail ?? new PrDetail { Serif = "", Description = "" })   // never null, as Unity's JsonUtility would give the client
        };

        static JsonObject DetailJson(PrDetail d) => new JsonObject
        {
            ["voice_no"] = d.VoiceNo, ["serif"] = d.Serif, ["description"] = d.Description, ["status"] = d.Status,
            ["result_desc"] = d.ResultDesc, ["resource_code"] = d.ResourceCode, ["motion_id"] = d.MotionId, ["updated_at"] = d.UpdatedAt
        };

        public JsonArray PrList(PlayerState p) => new JsonArray(p.PrTickets.Where(t => t.IsUsed || t.EndAt > Now).Select(t => (JsonNode)TicketJson(t)).ToArray());

        void Order(Req r)
        {
            var p = r.Player;
            var t = p.PrTickets.FirstOrDefault(x => x.Id == r.Int("p_id")) ?? throw new ApiError(NotFound, "no such ticket");
            if (t.IsUsed && t.Detail?.Status != PrRejected) throw new ApiError(BadRequest, "already ordered");
            if (!t.IsUsed && t.EndAt <= Now) throw new ApiError(Expired, "ticket expired");
            string serif = r.Str("serif") ?? "", desc = r.Str("description") ?? "";
            if (serif.Length < 1 || serif.Length > 50 || desc.Length < 1 || desc.Length > 30) throw new ApiError(BadRequest, "text length");
            int motion = r.Int("motion_id");
            if (!Data.Motions.Any(m => m.Id == motion && m.I("m_character_id") == t.CharacterId && (m.S("is_pr") == "" || m.I("is_pr") == 1))) throw new ApiError(BadRequest, "motion");
            t.IsUsed = true; t.OrderAt = Now;
            t.Detail = new PrDetail { Serif = serif, Description = desc, MotionId = motion, Status = PrPending, UpdatedAt = Now };
            r.Update["player_pr_voice_list"] = PrList(p);
        }

        // Finishes (result=finish) or rejects (result=reject) an order: the given ticket id, else the oldest pending one.
        public JsonObject ControlPr(int id, string result, string reason)
        {
            var all = Players.Values.SelectMany(p => p.PrTickets.Select(t => (p, t)));
            var (owner, t) = all.FirstOrDefault(x => id != 0 ? x.t.Id == id : x.t.IsUsed && x.t.Detail?.Status == PrPending);
            if (t?.Detail == null) return new JsonObject { ["error"] = "no pending order" };
            bool finish = result != "reject";
            t.Detail.Status = finish ? PrFinished : PrRejected;
            t.Detail.UpdatedAt = Now;
            if (finish) { t.Detail.ResourceCode = $"pr_{t.Id}"; t.Detail.VoiceNo = $"PR{t.Id:000}"; t.Detail.ResultDesc = ""; }
            else t.Detail.ResultDesc = string.IsNullOrEmpty(reason) ? "内容を確認して、もう一度依頼してください。" : reason;
            owner.PrNoticeStatus = finish ? 1 : 2;
            return TicketJson(t);
        }
    }
}
