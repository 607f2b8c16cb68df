/*
 * Holds what one bot remembers: numbered float slots and a sparse grid of visited tiles, keyed
 * first by x and then by y. AddTileMemory creates tiles on demand, and RememberTile uses it to
 * mark a tile as entered, while GetTileMemory only looks tiles up. BotMemory and BotTileMemory
 * both report their construction and finalization by class name to the game's garbageCollector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BotMemory {
  public string _class_name { get { return "BotMemory"; } }

  public IDictionary<int, IDictionary<int, BotTileMemory>> tiles = new Dictionary<int, IDictionary<int, BotTileMemory>>();
  public IDictionary<int, float> floatMemory = new Dictionary<int, float>();

  public BotMemory() {
    GameManager.instance.garbageCollector.RegisterNewObject(_class_name);
  }

  public void SetFloat(int memoryLocation, float value) {
    floatMemory[memoryLocation] = value;
  }

  /// <summary>
  /// Unset slots read as 0, so a caller cannot tell an unset slot from a stored zero.
  /// </summary>
  public float GetFloat(int memoryLocation) {
    if (!floatMemory.ContainsKey(memoryLocation)){
      return 0.0f;
    }
    return floatMemory[memoryLocation];
  }

  public void RememberTile(WorldEvent worldEvent) {
    // The (int) casts truncate toward zero, so a tile at (2.7, -0.5) is stored at (2, 0).
    var pos = worldEvent.tileObject.transform.position;
    BotTileMemory tMem = AddTileMemory((int)pos.x, (int)pos.y);
    tMem.hasEntered = true;
  }

  /// <summary>
  /// Returns the existing entry for a known cell, so repeated calls never duplicate or reset it.
  /// </summary>
  public BotTileMemory AddTileMemory(int x, int y) {
    if(tiles.ContainsKey(x) && tiles[x].ContainsKey(y)) {
      return tiles[x][y];
    }

    BotTileMemory tMem = new BotTileMemory();
    tMem.x = x;
    tMem.y = y;

    if(!tiles.ContainsKey(x)){
      tiles.Add(x, new Dictionary<int, BotTileMemory>());
    }

    if(!tiles[x].ContainsKey(y)) {
      tiles[x].Add(y, tMem);
    } else {
      tMem = tiles[x][y];
    }

    return tMem;
  }

  /// <summary>
  /// Unlike AddTileMemory, this never creates an entry; it returns null for a cell that was never
  /// added.
  /// </summary>
  public BotTileMemory GetTileMemory(int x, int y) {
    if(!tiles.ContainsKey(x)){
      return null;
    }
    if(!tiles[x].ContainsKey(y)) {
      return null;
    }

    return tiles[x][y];
  }

  ~BotMemory() {
    GameManager.instance.garbageCollector.DeregisterObject(_class_name);
    foreach(var y in tiles.Values) {
      y.Clear();
    }
    tiles.Clear();
    tiles = null;
  }

  public class BotTileMemory {
    public string _class_name { get { return "BotMemory_TileMemoryX"; } }

    public int x;
    public int y;
    public bool hasEntered;

    public BotTileMemory() {
      GameManager.instance.garbageCollector.RegisterNewObject(_class_name);
    }

    ~BotTileMemory() {
      GameManager.instance.garbageCollector.DeregisterObject(_class_name);
    }
  }
}
