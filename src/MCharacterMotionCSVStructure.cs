/*
 * One motion of a character: the key AnimController plays (name), the label shown in PR orders and
 * whether a PR order may choose it (is_pr 1).
 */
using CSV;

public class MCharacterMotionCSVStructure : BaseCSVStructure
{
    [CsvColumn(CanBeNull = false)]
    public int m_character_id { get; set; }
    [CsvColumn(CanBeNull = false)]
    public string name { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string display_name { get; set; }
    [CsvColumn(CanBeNull = true)]
    public int is_pr { get; set; }
}
