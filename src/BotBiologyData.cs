using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bot's body: where its eyes look, as tile offsets from its position.
/// </summary>
[Serializable]
public class BotBiologyData {
  [Serializable]
  public class EyeData {
    public int x;
    public int y;

    public EyeData() {
    }

    public EyeData(int _x, int _y) {
      x = _x;
      y = _y;
    }
  }

  // Up, right, down, left.
  public List<EyeData> eyes = new List<EyeData> { new EyeData(0, 1), new EyeData(1, 0), new EyeData(0, -1), new EyeData(-1, 0) };

  /// <summary>
  /// A copy with one random eye moved by one tile.
  /// </summary>
  public BotBiologyData MutateRandom() {
    BotBiologyData copy = new BotBiologyData();
    copy.eyes.Clear();
    foreach (EyeData eye in eyes) {
      copy.eyes.Add(new EyeData(eye.x, eye.y));
    }
    EyeData moved = copy.eyes[UnityEngine.Random.Range(0, copy.eyes.Count)];
    int direction = UnityEngine.Random.Range(0, 4);
    moved.x += direction == 1 ? 1 : direction == 3 ? -1 : 0;
    moved.y += direction == 0 ? 1 : direction == 2 ? -1 : 0;
    return copy;
  }

  /// <summary>
  /// Sets every eye to a random offset within two tiles.
  /// </summary>
  public void PopulateRandom() {
    foreach (EyeData eye in eyes) {
      eye.x = UnityEngine.Random.Range(-2, 3);
      eye.y = UnityEngine.Random.Range(-2, 3);
    }
  }
}
