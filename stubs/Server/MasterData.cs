// Stand-in for the game server's master data: reads the same sample CSVs that the client gets in the "csv" bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace GameServerStub
{
    public class Row : Dictionary<string, string>
    {
        public int I(string k) => int.TryParse(S(k), out var n) ? n : 0;
        public string S(string k) => TryGetValue(k, out var v) ? v : "";
        public int Id => I("id");
        public int[] Ids(string k) => S(k).Split('|', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
    }

    public class MasterData
    {
        public readonly Dictionary<string, List<Row>> Tables = new Dictionary<string, List<Row>>();

        public MasterData(string dir)
        {
            if (!Directory.Exists(dir)) return;
            foreach (var f in Directory.GetFiles(dir, "*.csv"))
                Tables[Path.GetFileNameWithoutExtension(f)] = Parse(File.ReadAllText(f, Encoding.UTF8));
        }

        public List<Row> T(string name) => Tables.TryGetValue(name, out var t) ? t : new List<Row>();
        public List<Row> Characters => T("m_character");
        public List<Row> Voices => T("m_voice");
        public List<Row> Gifts => T("m_gift_item");
        public List<Row> Products => T("m_product");
        public List<Row> Frames => T("m_voice_collage_frame");
        public List<Row> Gachas => T("m_gacha");
        public List<Row> Exchanges => T("m_voice_exchange");
        public List<Row> Prs => T("m_pr");
        public List<Row> Motions => T("m_character_motion");
        public List<Row> Conditions => T("m_voice_play_condition");
        public Row Voice(int id) => Voices.FirstOrDefault(v => v.Id == id);
        public Row Gift(int id) => Gifts.FirstOrDefault(v => v.Id == id);
        public Row Character(int id) => Characters.FirstOrDefault(v => v.Id == id);
        public Row Frame(int chara) => Frames.FirstOrDefault(v => v.I("m_character_id") == chara);
        public Row PrFor(int chara) => Prs.FirstOrDefault(v => v.I("m_character_id") == chara);
        public List<Row> VoicesOf(int chara, int cond) => Voices.Where(v => v.I("m_character_id") == chara && v.I("m_voice_play_condition_id") == cond).ToList();

        public static List<Row> Parse(string text)
        {
            var rows = new List<List<string>>();
            var cur = new List<string>(); var cell = new StringBuilder(); bool q = false;
            text = text.TrimStart('\uFEFF');
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (q) { if (c == '"') { if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; } else q = false; } else cell.Append(c); }
                else if (c == '"') q = true;
                else if (c == ',') { cur.Add(cell.ToString()); cell.Clear(); }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    cur.Add(cell.ToString()); cell.Clear();
                    if (cur.Count > 1 || cur[0] != "") rows.Add(cur);
                    cur = new List<string>();
                }
                else cell.Append(c);
            }
            if (cell.Length > 0 || cur.Count > 0) { cur.Add(cell.ToString()); rows.Add(cur); }
            var list = new List<Row>();
            if (rows.Count == 0) return list;
            var head = rows[0].Select(h => h.Trim()).ToList();
            foreach (var r in rows.Skip(1))
            {
                var row = new Row();
                for (int i = 0; i < head.Count; i++) row[head[i]] = i < r.Count ? r[i] : "";
                list.Add(row);
            }
            return list;
        }
    }
}
