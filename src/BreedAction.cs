using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Breeds a child network from parents, and measures how far apart two networks are.
/// </summary>
public class BreedAction {
  public List<BotController> parents = new List<BotController>();
  public NNet resultNNet;

  public class CompareResult {
    public float score;
  }

  public void AddParent(BotController botController) {
    parents.Add(botController);
  }

  /// <summary>
  /// The child has the first parent's genes; each dependency both parents share takes the weight of
  /// a random parent.
  /// </summary>
  public void Populate() {
    resultNNet = GameManager.instance.botManager.brainMaker.ParseNNetData(parents[0].nNet.GetSerializer());
    foreach (BaseNeuron neuron in resultNNet.neurons.Values) {
      foreach (NeuronDep dep in neuron.dependencies) {
        BotController parent = parents[Random.Range(0, parents.Count)];
        NeuronDep shared = FindDep(parent.nNet, neuron.id, dep.depNeuron.id);
        if (shared != null) {
          dep.weight = shared.weight;
        }
      }
    }
  }

  static NeuronDep FindDep(NNet nNet, string neuronId, string depNeuronId) {
    if (!nNet.neurons.ContainsKey(neuronId)) {
      return null;
    }
    return nNet.neurons[neuronId].dependencies.Find(d => d.depNeuron.id == depNeuronId);
  }

  /// <summary>
  /// Genes in only one net over the larger gene count, plus the mean absolute difference of shared
  /// weights and biases, plus one for each shared dependency whose enabled state differs.
  /// </summary>
  public static CompareResult Compare(NNet a, NNet b) {
    int countA = 0;
    int countB = 0;
    int shared = 0;
    int toggled = 0;
    float difference = 0f;
    int differenceCount = 0;
    foreach (BaseNeuron neuron in a.neurons.Values) {
      countA += 1 + neuron.dependencies.Count;
      if (!b.neurons.ContainsKey(neuron.id)) {
        continue;
      }
      BaseNeuron other = b.neurons[neuron.id];
      shared++;
      difference += Mathf.Abs(neuron.bias - other.bias);
      differenceCount++;
      foreach (NeuronDep dep in neuron.dependencies) {
        NeuronDep otherDep = other.dependencies.Find(d => d.depNeuron.id == dep.depNeuron.id);
        if (otherDep == null) {
          continue;
        }
        shared++;
        difference += Mathf.Abs(dep.weight - otherDep.weight);
        differenceCount++;
        if (dep.enabled != otherDep.enabled) {
          toggled++;
        }
      }
    }
    foreach (BaseNeuron neuron in b.neurons.Values) {
      countB += 1 + neuron.dependencies.Count;
    }

    CompareResult result = new CompareResult();
    int larger = countA > countB ? countA : countB;
    if (larger > 0) {
      result.score = (float)(countA + countB - 2 * shared) / larger;
    }
    if (differenceCount > 0) {
      result.score += difference / differenceCount;
    }
    result.score += toggled;
    return result;
  }
}
