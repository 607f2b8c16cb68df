/*
 * SpeciesManager drives a species through each generation. AddBot enrols members, and AddScore
 * records each result in the per-generation scores, the failed-to-evolve rate and the fitness
 * sorting block. EndGeneration turns the scores into a GenerationScoreResultData, then clears the
 * per-generation state. The sorting block, the score history and the scored and failed counts
 * carry across generations.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A species: this generation's members and scores, its best bots and its score history.
/// </summary>
public class SpeciesObject {
  public string id;
  public int speciesAge = 0;
  public int generationsSinceLastImprovment = 0;
  public List<BotController> organisims = new List<BotController>();
  public GenerationScoreResultData lastScoreResult;
  public float currentHighSortableScore = 0f;
  public float bestMaxScore = 0f;
  public Vector3 spawnPosition;
  public int spawnCountThisGen = 0;
  public FitnessSortingBlock fitnessSortingBlock = new FitnessSortingBlock();
  public BrainMakerMutationRateData brainMakerMutationRateData;
  public float failedToEvolveRate = 0f;
  public List<GenerationScoreResultData> historicalScoreInfo = new List<GenerationScoreResultData>();
  public List<float> scoresThisGen = new List<float>();
  protected int scoredCount = 0;
  protected int failedToEvolveCount = 0;

  /// <summary>
  /// Zero until the first generation with scores ends; SpeciesManager compares species by this to
  /// pick the one spared from extinction.
  /// </summary>
  public float LastSortableScore() {
    return lastScoreResult == null ? 0f : lastScoreResult.max;
  }

  public void AddBot(BotController botController) {
    botController.speciesObject = this;
    organisims.Add(botController);
    spawnCountThisGen++;
  }

  public void AddScore(BotController botController, float score) {
    scoresThisGen.Add(score);
    if (score > currentHighSortableScore) {
      currentHighSortableScore = score;
    }
    scoredCount++;
    if (botController.brainMakerAction != null && botController.brainMakerAction.flagAsFailedToEvolve) {
      failedToEvolveCount++;
    }
    // The rate is cumulative over every score the species has had, e.g. 1 failed of 4 scored gives
    // 0.25.
    failedToEvolveRate = (float)failedToEvolveCount / scoredCount;
    fitnessSortingBlock.Add(botController, score);
  }

  /// <summary>
  /// Files this generation's result, ages the species and tracks improvement, then starts afresh.
  /// </summary>
  public void EndGeneration(int generation) {
    speciesAge++;
    // Zeroed only by an improvement below, so a generation with no scores counts as one without
    // improvement.
    generationsSinceLastImprovment++;
    if (scoresThisGen.Count > 0) {
      lastScoreResult = GenerationScoreResultData.Create(generation, scoresThisGen);
      historicalScoreInfo.Add(lastScoreResult);
      // The first filed result always counts as an improvement, even a max at or below 0, so the
      // species starts from its own best.
      if (lastScoreResult.max > bestMaxScore || historicalScoreInfo.Count == 1) {
        bestMaxScore = lastScoreResult.max;
        generationsSinceLastImprovment = 0;
      }
    }
    scoresThisGen.Clear();
    organisims.Clear();
    spawnCountThisGen = 0;
    currentHighSortableScore = 0f;
  }

  /// <summary>
  /// A random bot of the sorting block, else a random member; null when there is neither.
  /// </summary>
  public BotController GetRandomHighScoringBotController() {
    List<BotController> botControllers = fitnessSortingBlock.GetBotControllers();
    if (botControllers.Count == 0) {
      // Falls back to this generation's members, which EndGeneration clears.
      botControllers = organisims;
    }
    if (botControllers.Count == 0) {
      return null;
    }
    return botControllers[Random.Range(0, botControllers.Count)];
  }
}
