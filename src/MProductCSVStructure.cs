/*
 * One shop product: the store product id, its name, the price in yen and the text of its cell.
 */
using CSV;

public class MProductCSVStructure
{
    [CsvColumn(CanBeNull = false)]
    public string product_id { get; set; }
    [CsvColumn(CanBeNull = false)]
    public string name { get; set; }
    [CsvColumn(CanBeNull = false)]
    public int jpy_amount { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string description { get; set; }
}
