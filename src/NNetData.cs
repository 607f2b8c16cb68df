/*
 * Plain fields on Serializable classes let Unity's JsonUtility read and write them.
 * NNet.GetSerializer fills one NeuronData per neuron and one NeuronDepData per dependency, and
 * copies the history entries, each recording one mutation.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The saveable form of an NNet: dependencies name their neuron by id.
/// </summary>
[Serializable]
public class NNetData {
  public string id;
  public int generation;
  public List<NeuronData> neurons = new List<NeuronData>();
  public List<NNetMutateHistory> history = new List<NNetMutateHistory>();

  [Serializable]
  public class NeuronData {
    public string id;
    /// <summary>
    /// Holds _base_type, which InputNeuron, HiddenNeuron and OutputNeuron set to "input", "hidden"
    /// and "output".
    /// </summary>
    public string type;
    public float bias;
    public int layer;
    public string origenNNetId;
    public int origenGen;
    public string origenSpecies;
    public List<NeuronDepData> dependencies = new List<NeuronDepData>();
  }

  [Serializable]
  public class NeuronDepData {
    public string depNeuronId;
    public float weight;
    public bool enabled;
    public int innovationNumber;
    public int origenGen;
    public string origenSpecies;
    public string origenNNetId;
  }

  [Serializable]
  public class NNetMutateHistory {
    public int generation;
    public string nNetId;
    public string mutation;
    public string targetId;

    public override string ToString() {
      // E.g. generation 3, id net_1, mutation add, target n4 gives "Gen 3 net_1: add n4".
      return "Gen " + generation + " " + nNetId + ": " + mutation + " " + targetId;
    }
  }
}
