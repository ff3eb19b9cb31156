/*
 * One PR item (a blank script for a commissioned line) and the character it is for.
 */
using CSV;

public class MPrCSVStructure : BaseCSVStructure
{
    [CsvColumn(CanBeNull = false)]
    public int m_character_id { get; set; }
    [CsvColumn(CanBeNull = false)]
    public string name { get; set; }
}
