/*
 * One voice line of a character: its text, the condition that plays it, motion, pan, rarity/category for
 * gacha and collection, and the asset bundle and file of its sound.
 */
using CSV;

public class MVoiceCSVStructure : BaseCSVStructure
{
    [CsvColumn(CanBeNull = false)]
    public int m_character_id { get; set; }
    [CsvColumn(CanBeNull = false)]
    public string line { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string situation { get; set; }
    [CsvColumn(CanBeNull = true)]
    public int rarity { get; set; }
    [CsvColumn(CanBeNull = true)]
    public int category { get; set; }
    [CsvColumn(CanBeNull = true)]
    public int is_collection { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string collection_number { get; set; }
    [CsvColumn(CanBeNull = true)]
    public int m_character_motion_id { get; set; }
    [CsvColumn(CanBeNull = true)]
    public int m_voice_play_condition_id { get; set; }
    [CsvColumn(CanBeNull = true)]
    public float play_position { get; set; }
    [CsvColumn(CanBeNull = false)]
    public string assetbundle_name { get; set; }
    [CsvColumn(CanBeNull = false)]
    public string file_name { get; set; }
}
