/*
 * Plain record keyed by StageId; all fields start at 0 or false.
 */
using UnityEngine;

public class StageData
{
    public int                              StageId;
    public float                            BestTime;
    public bool                             Buy;
}
