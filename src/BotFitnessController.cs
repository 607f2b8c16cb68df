/// <summary>
/// Scores a bot one point for each tile its memory has not yet marked entered.
/// </summary>
public class BotFitnessController {
  public BotController botController;
  public float cumulativeScore = 0f;

  public BotFitnessController(BotController _botController) {
    botController = _botController;
  }

  public void EnterTile(WorldEvent worldEvent) {
    var pos = worldEvent.tileObject.transform.position;
    BotMemory.BotTileMemory tileMemory = botController.botMemory.GetTileMemory((int)pos.x, (int)pos.y);
    if (tileMemory == null || !tileMemory.hasEntered) {
      cumulativeScore += 1;
    }
    botController.botMemory.RememberTile(worldEvent);
  }
}
