/*
 * CTiledData groups CTiledObject entries, each an ID at a 2D position, into lists keyed by
 * eTiled_Layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class CTiledData
{
    public int                                                  Stage;
    public int                                                  width;
    public int                                                  height;
    /// <summary>
    /// data stays null until a caller assigns a dictionary.
    /// </summary>
    public Dictionary<eTiled_Layer, List<CTiledObject> >        data;
}

public class CTiledObject
{
    public int                       ID;
    public Vector2                   pos = Vector2.zero;
}
