/*
 * Where a character model stands on one panel (HOME, VOICE_COLLAGE, COLLECTION): offset and scale.
 */
using CSV;

public class MCharacterPositionCSVStructure : BaseCSVStructure
{
    [CsvColumn(CanBeNull = false)]
    public int m_character_id { get; set; }
    [CsvColumn(CanBeNull = false)]
    public string panel_name { get; set; }
    [CsvColumn(CanBeNull = false)]
    public float offset_x { get; set; }
    [CsvColumn(CanBeNull = false)]
    public float offset_y { get; set; }
    [CsvColumn(CanBeNull = false)]
    public float scale { get; set; }
}
