using System.Collections.Generic;

/// <summary>
/// The best few bots of a species, best first; a bot that drops out or never gets in is marked
/// readyForCleanup.
/// </summary>
public class FitnessSortingBlock {
  public class ScoreBlock {
    public BotController botController;
    public float score;
  }

  public int maxStored = 5;
  public List<ScoreBlock> storedStats = new List<ScoreBlock>();

  public void Add(BotController botController, float score) {
    ScoreBlock scoreBlock = new ScoreBlock();
    scoreBlock.botController = botController;
    scoreBlock.score = score;
    int index = storedStats.FindIndex(s => s.score < score);
    storedStats.Insert(index < 0 ? storedStats.Count : index, scoreBlock);
    if (storedStats.Count > maxStored) {
      storedStats[maxStored].botController.readyForCleanup = true;
      storedStats.RemoveAt(maxStored);
    }
  }

  public List<BotController> GetBotControllers() {
    List<BotController> botControllers = new List<BotController>();
    foreach (ScoreBlock scoreBlock in storedStats) {
      botControllers.Add(scoreBlock.botController);
    }
    return botControllers;
  }
}
