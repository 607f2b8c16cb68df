using UnityEngine;

/// <summary>
/// Sees 1 when a tile lies at its owner's position plus its offset, else 0; cached until reset.
/// </summary>
public class Eye {
  public BotController botController;
  public int x;
  public int y;
  protected bool hasCache = false;
  protected float cache;

  public Eye(BotController _botController, int _x, int _y) {
    botController = _botController;
    x = _x;
    y = _y;
  }

  public float GetValue() {
    if (hasCache) {
      return cache;
    }
    cache = 0f;
    if (botController.HasAttachedEntity()) {
      Vector3 pos = botController.entity.transform.position;
      int tileX = (int)Mathf.Round(pos.x) + x;
      int tileY = (int)Mathf.Round(pos.y) + y;
      if (GameManager.instance.boardManager.GetTile(tileX, tileY) != null) {
        cache = 1f;
      }
    }
    hasCache = true;
    return cache;
  }

  public void ResetCache() {
    hasCache = false;
  }
}
