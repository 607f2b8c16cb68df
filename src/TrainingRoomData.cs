/*
 * Serializable room description: board tiles and entities as records of type and grid cell, plus
 * the training settings, read and written as JSON files in a folder under
 * Application.persistentDataPath. Save and TrainBasicGameModeSaveStateData both go through
 * SaveJson, which names the file after the given name, so two rooms with the same name share one
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A training room: its board and its training settings, saved under TrainingRooms.
/// </summary>
[Serializable]
public class TrainingRoomData {
  public const string FOLDER = "TrainingRooms";

  [Serializable]
  public class ObjectData {
    public string type;
    public int x;
    public int y;
  }

  public string name;
  public List<ObjectData> tiles = new List<ObjectData>();
  public List<ObjectData> entities = new List<ObjectData>();
  public int maxBotCount = 10;
  public int maxSpawnCount = 20;
  public int botLifeSpan = 30;
  public BrainMakerConfigData brainMakerConfigData = new BrainMakerConfigData();
  public BotBiologyData botBiologyData = new BotBiologyData();

  public void Save() {
    SaveJson(FOLDER, name, this);
  }

  public static List<TrainingRoomData> LoadAll() {
    List<TrainingRoomData> rooms = new List<TrainingRoomData>();
    string folder = Path.Combine(Application.persistentDataPath, FOLDER);
    if (!Directory.Exists(folder)) {
      return rooms;
    }
    string[] files = Directory.GetFiles(folder, "*.json");
    // Sorted by full path, which orders rooms by file name, not by their name field.
    Array.Sort(files);
    foreach (string file in files) {
      rooms.Add(JsonUtility.FromJson<TrainingRoomData>(File.ReadAllText(file)));
    }
    return rooms;
  }

  /// <summary>
  /// Writes data as JSON to persistentDataPath/folder/fileName.json.
  /// </summary>
  public static void SaveJson(string folder, string fileName, object data) {
    string path = Path.Combine(Application.persistentDataPath, folder);
    // CreateDirectory does nothing when the folder already exists, and WriteAllText overwrites an
    // earlier file.
    Directory.CreateDirectory(path);
    File.WriteAllText(Path.Combine(path, fileName + ".json"), JsonUtility.ToJson(data));
  }
}
