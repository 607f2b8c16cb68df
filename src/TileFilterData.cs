/*
 * Serializable pair: a forceClimb flag and a list of tile type strings.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TileFilterData
{
    public bool forceClimb;
    public List<string> tileTypes = new List<string>();
}
