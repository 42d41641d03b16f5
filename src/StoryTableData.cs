/*
 * Holds one story table row: an integer id plus index and contents strings, both empty by default.
 */
using UnityEngine;

public class StoryTableData
{
    public int TableId;
    public string index = string.Empty;
    public string contents = string.Empty;
}
