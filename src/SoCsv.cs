/*
 * One master-data CSV file stored as an asset of the "csv" asset bundle: Content holds the file's
 * bytes (UTF-8, first line the column names), which CSVManager parses.
 */
using UnityEngine;

public class SoCsv : ScriptableObject
{
    public byte[] Content;
}
