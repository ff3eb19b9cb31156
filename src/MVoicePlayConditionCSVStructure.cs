/*
 * Describes a row of voice play conditions: condition type, condition value and time limit, as
 * integer columns that may be left empty.
 */
using CSV;

public class MVoicePlayConditionCSVStructure : BaseCSVStructure
{
    /// <summary>取得出来る条件</summary>
    [CsvColumn(CanBeNull = true)]
    public int target_type { get; set; }
    /// <summary>条件値</summary>
    [CsvColumn(CanBeNull = true)]
    public int target_value { get; set; }
    /// <summary>制限時間</summary>
    [CsvColumn(CanBeNull = true)]
    public int time_frame { get; set; }
}
