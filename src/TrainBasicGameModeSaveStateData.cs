using System;
using System.Collections.Generic;

/// <summary>
/// A training run's state, saved under TrainingRoomStates.
/// </summary>
[Serializable]
public class TrainBasicGameModeSaveStateData {
  public const string FOLDER = "TrainingRoomStates";

  public int generation = 0;
  public List<GenerationScoreResultData> generationScores = new List<GenerationScoreResultData>();

  public void Save(string name) {
    TrainingRoomData.SaveJson(FOLDER, name, this);
  }
}
