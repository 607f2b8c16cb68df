using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sorts bots into species by how close their networks are, and lets long-stale species die out.
/// </summary>
public class SpeciesManager {
  public IDictionary<string, SpeciesObject> species = new Dictionary<string, SpeciesObject>();
  public float globalHighScore = 0f;
  // A bot joins a species whose first bot compares under this score.
  public float speciesThreshold = 0.5f;
  // A species that is not the best dies out after this many generations without improvement.
  public int generationsToExtinction = 5;
  public TrainingRoomData trainingRoomData;
  protected int speciesCount = 0;
  protected UnityEvent onSpeciesExtinct = new UnityEvent();

  public SpeciesManager(TrainingRoomData _trainingRoomData) {
    trainingRoomData = _trainingRoomData;
  }

  /// <summary>
  /// The room's spawns per generation, at least one per species.
  /// </summary>
  public int realMaxSpawnCount {
    get { return Mathf.Max(trainingRoomData.maxSpawnCount, species.Count); }
  }

  public void OnSpeciesExtinct(UnityAction action) {
    onSpeciesExtinct.AddListener(action);
  }

  public SpeciesObject GetRandom() {
    if (species.Count == 0) {
      return null;
    }
    List<SpeciesObject> all = new List<SpeciesObject>(species.Values);
    return all[Random.Range(0, all.Count)];
  }

  /// <summary>
  /// The parent's species, else the first species whose first stored or member bot compares under
  /// the threshold, else a new species.
  /// </summary>
  public SpeciesObject AddBot(BotController botController, BotController parentBotController) {
    SpeciesObject speciesObject = botController.speciesObject;
    if (speciesObject == null && parentBotController != null) {
      speciesObject = parentBotController.speciesObject;
    }
    if (speciesObject == null) {
      foreach (SpeciesObject candidate in species.Values) {
        BotController first = candidate.fitnessSortingBlock.storedStats.Count > 0 ? candidate.fitnessSortingBlock.storedStats[0].botController : candidate.organisims.Count > 0 ? candidate.organisims[0] : null;
        if (first != null && botController.CompareWithBot(first).score < speciesThreshold) {
          speciesObject = candidate;
          break;
        }
      }
    }
    if (speciesObject == null) {
      speciesObject = NewSpecies();
    }
    speciesObject.AddBot(botController);
    return speciesObject;
  }

  SpeciesObject NewSpecies() {
    SpeciesObject speciesObject = new SpeciesObject();
    speciesObject.id = "species_" + speciesCount++;
    speciesObject.brainMakerMutationRateData = JsonUtility.FromJson<BrainMakerMutationRateData>(JsonUtility.ToJson(trainingRoomData.brainMakerConfigData.mutationRateData));
    BoardManager boardManager = GameManager.instance.boardManager;
    if (boardManager.entities.Count > 0) {
      speciesObject.spawnPosition = boardManager.entities[Random.Range(0, boardManager.entities.Count)].transform.position;
    } else {
      foreach (IDictionary<int, GameObject> column in boardManager.tiles.Values) {
        foreach (GameObject tile in column.Values) {
          speciesObject.spawnPosition = tile.transform.position;
          break;
        }
        break;
      }
    }
    species.Add(speciesObject.id, speciesObject);
    return speciesObject;
  }

  public void AddScore(BotController botController, float score) {
    botController.speciesObject.AddScore(botController, score);
    if (score > globalHighScore) {
      globalHighScore = score;
    }
  }

  /// <summary>
  /// Ends the generation for every species; a species long without improvement, other than the
  /// best, dies out and its bots may be cleaned up.
  /// </summary>
  public void EndGeneration(int generation) {
    SpeciesObject best = null;
    foreach (SpeciesObject speciesObject in species.Values) {
      speciesObject.EndGeneration(generation);
      if (best == null || speciesObject.LastSortableScore() > best.LastSortableScore()) {
        best = speciesObject;
      }
    }
    List<SpeciesObject> extinct = new List<SpeciesObject>();
    foreach (SpeciesObject speciesObject in species.Values) {
      if (speciesObject != best && speciesObject.generationsSinceLastImprovment >= generationsToExtinction) {
        extinct.Add(speciesObject);
      }
    }
    foreach (SpeciesObject speciesObject in extinct) {
      species.Remove(speciesObject.id);
      foreach (BotController botController in speciesObject.fitnessSortingBlock.GetBotControllers()) {
        botController.readyForCleanup = true;
      }
    }
    if (extinct.Count > 0) {
      onSpeciesExtinct.Invoke();
    }
  }
}
