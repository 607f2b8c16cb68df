/*
 * Wraps a single tile GameObject given to its constructor.
 */
using UnityEngine;

public class WorldEvent {
  public GameObject tileObject;

  public WorldEvent(GameObject _tileObject) {
    tileObject = _tileObject;
  }
}
