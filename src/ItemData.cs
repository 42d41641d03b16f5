/*
 * Pairs an item Id with a Count; both are zero until set.
 */
using UnityEngine;

public class ItemData
{
    public int                              Id;
    public int                              Count;
}
