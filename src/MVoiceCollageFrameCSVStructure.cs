/*
 * Describes one row per character of a data table: starting frame count, maximum number of
 * extensions and the gem cost to extend, with every column required.
 */
using CSV;

public class MVoiceCollageFrameCSVStructure : BaseCSVStructure
{
    /// <summary>キャラクターID</summary>
    [CsvColumn(CanBeNull = false)]
    public int m_character_id { get; set; }
    /// <summary>デフォルト枠数</summary>
    [CsvColumn(CanBeNull = false)]
    public int default_num { get; set; }
    /// <summary>最大拡張数</summary>
    [CsvColumn(CanBeNull = false)]
    public int max_num { get; set; }
    /// <summary>拡張に必要な宝石</summary>
    [CsvColumn(CanBeNull = false)]
    public int extend_cost { get; set; }
}
