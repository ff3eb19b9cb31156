// Stand-in for the game server's voice collage API (list, update: 1 rename / 2 save voices / 3 reset, extend).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStub
{
    public class Collage { public int Id, CharacterId; public string Name, Voices = ""; }

    public partial class GameServer
    {
        public const string Unchanged = "-99";

        void RegisterCollage()
        {
            Route("voicecollage/list", r => CollageReply(r, Collages(r.Player, CharaOf(r))));
            Route("voicecollage/update", UpdateCollage);
            Route("voicecollage/extend", r =>
            {
                int chara = CharaOf(r); var list = Collages(r.Player, chara);
                if (list.Count >= (Data.Frame(chara)?.I("max_num") ?? 3)) throw new ApiError(LimitReached, "no more frames");
                Pay(r.Player, Data.Frame(chara)?.I("extend_cost") ?? 0);
                AddCollage(list, chara);
                CollageReply(r, list);
            });
        }

        int CharaOf(Req r) => Data.Character(r.Int("m_character_id")) != null ? r.Int("m_character_id") : throw new ApiError(BadRequest, "unknown character");

        // A character's collages; the first request creates its default_num frames.
        public List<Collage> Collages(PlayerState p, int chara)
        {
            if (!p.Collages.TryGetValue(chara, out var list))
            {
                p.Collages[chara] = list = new List<Collage>();
                for (int i = 0; i < (Data.Frame(chara)?.I("default_num") ?? 3); i++) AddCollage(list, chara);
            }
            return list;
        }

        Collage AddCollage(List<Collage> list, int chara)
        {
            var c = new Collage { Id = NewId(), CharacterId = chara, Name = $"ボイコラ{list.Count + 1}" };
            list.Add(c);
            return c;
        }

        public static JsonArray CollageList(List<Collage> list) =>
            new JsonArray(list.Select(c => (JsonNode)new JsonObject { ["id"] = c.Id, ["name"] = c.Name, ["voices"] = c.Voices }).ToArray());

        void CollageReply(Req r, List<Collage> list)
        {
            FullUpdate(r);
            r.Update["voicecollage_list"] = CollageList(list);
        }

        void UpdateCollage(Req r)
        {
            var p = r.Player; int type = r.Int("type");
            var c = p.Collages.Values.SelectMany(x => x).FirstOrDefault(x => x.Id == r.Int("id")) ?? throw new ApiError(NotFound, "no such collage");
            string name = r.Str("name") ?? Unchanged, voices = r.Str("voices") ?? Unchanged;
            if (type == 1 && name == Unchanged || type < 1 || type > 3) throw new ApiError(BadRequest, "type");
            if (name != Unchanged) c.Name = ValidName(name);
            if (type == 3) c.Voices = "";
            else if (voices != Unchanged) c.Voices = ValidVoices(p, c.CharacterId, voices);
            CollageReply(r, p.Collages[c.CharacterId]);
        }

        // "1_<voice id>|2_<PR ticket id>|..." in slot order: master voices the player may use, or its finished PR voices.
        string ValidVoices(PlayerState p, int chara, string voices)
        {
            if (voices == "") return "";
            foreach (var part in voices.Split('|'))
            {
                var kv = part.Split('_');
                if (kv.Length != 2 || !int.TryParse(kv[1], out var id)) throw new ApiError(BadRequest, "voices");
                bool ok = kv[0] switch
                {
                    "1" => Data.Voice(id) is Row v && v.I("m_character_id") == chara && (v.I("category") == 0 || p.Voices.ContainsKey(id)),
                    "2" => p.PrTickets.Any(t => t.Id == id && t.CharacterId == chara && t.Detail?.Status == PrFinished),
                    _ => false
                };
                if (!ok) throw new ApiError(BadRequest, "voice not usable: " + part);
            }
            return voices;
        }
    }
}
