using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bot: its network, its body's eyes, its memory and score, and the entity it drives.
/// </summary>
public class BotController : ScriptableObject {
  // Output i moves the entity this way: up, right, down, left.
  public static readonly int[] MOVE_X = { 0, 1, 0, -1 };
  public static readonly int[] MOVE_Y = { 1, 0, -1, 0 };

  public string id;
  public NNet nNet;
  public BotBiologyData botBiology;
  public List<Eye> bioInputs = new List<Eye>();
  public BotMemory botMemory;
  public BotFitnessController botFitnessController;
  public Entity entity;
  public SpeciesObject speciesObject;
  public BrainMaker.Action brainMakerAction;
  public bool readyForCleanup = false;

  public void Init(string _id) {
    id = _id;
    name = _id;
  }

  /// <summary>
  /// One eye per biology eye; input neuron i reads eye i.
  /// </summary>
  public void AttachBrain(NNet _nNet) {
    nNet = _nNet;
    bioInputs.Clear();
    foreach (BotBiologyData.EyeData eyeData in botBiology.eyes) {
      bioInputs.Add(new Eye(this, eyeData.x, eyeData.y));
    }
    for (int i = 0; i < nNet.inputNeurons.Count; i++) {
      nNet.inputNeurons[i].eye = bioInputs[i];
    }
  }

  /// <summary>
  /// Each new body starts with a fresh memory and score.
  /// </summary>
  public void AttachEntity(Entity _entity) {
    entity = _entity;
    entity.botController = this;
    botMemory = new BotMemory();
    botFitnessController = new BotFitnessController(this);
  }

  public bool HasAttachedEntity() {
    return entity != null;
  }

  public void DetachEntity() {
    entity = null;
  }

  /// <summary>
  /// Reads the eyes, evaluates the outputs and moves one tile toward the highest output above 0.5.
  /// </summary>
  public void Tick() {
    foreach (Eye eye in bioInputs) {
      eye.ResetCache();
    }
    foreach (BaseNeuron neuron in nNet.neurons.Values) {
      neuron.hasBeenEvaluatedThisTick = false;
    }
    int best = -1;
    float bestValue = 0.5f;
    for (int i = 0; i < nNet.outputNeurons.Count; i++) {
      float value = nNet.outputNeurons[i].Evaluate();
      if (value > bestValue) {
        best = i;
        bestValue = value;
      }
    }
    entity.age++;
    if (best < 0) {
      entity.Move(0, 0);
    } else {
      entity.Move(MOVE_X[best], MOVE_Y[best]);
    }
  }

  public BreedAction.CompareResult CompareWithBot(BotController other) {
    return BreedAction.Compare(nNet, other.nNet);
  }

  public BotControllerData ToData() {
    BotControllerData data = new BotControllerData();
    data.id = id;
    data.nNet = nNet.GetSerializer();
    data.botBiology = botBiology;
    return data;
  }
}
