using System;

/// <summary>
/// A bot saved under Bots: its id, network and biology.
/// </summary>
[Serializable]
public class BotControllerData {
  public const string FOLDER = "Bots";

  public string id;
  public NNetData nNet;
  public BotBiologyData botBiology;

  public void Save() {
    TrainingRoomData.SaveJson(FOLDER, id, this);
  }
}
