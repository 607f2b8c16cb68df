/*
 * AddNeuron files each neuron in the id map and in one group chosen by its runtime type, keeping
 * the groups and the map in step. GetSerializer flattens the net into NNetData, turning each
 * dependency's neuron reference into that neuron's id and copying the origin fields. BreedAction
 * rebuilds a child net by passing this output to ParseNNetData.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bot's network: neurons by id, grouped as inputs, hidden layers and outputs.
/// </summary>
public class NNet : ScriptableObject {
  public string id;
  public int generation;
  public IDictionary<string, BaseNeuron> neurons = new Dictionary<string, BaseNeuron>();
  public List<InputNeuron> inputNeurons = new List<InputNeuron>();
  public List<OutputNeuron> outputNeurons = new List<OutputNeuron>();
  public IDictionary<int, IDictionary<string, BaseNeuron>> hiddenNeuronLayers = new Dictionary<int, IDictionary<string, BaseNeuron>>();
  public List<NNetData.NNetMutateHistory> history = new List<NNetData.NNetMutateHistory>();

  public void AddNeuron(BaseNeuron neuron) {
    // Dictionary.Add throws on a duplicate id before any group is touched, so a rejected neuron
    // leaves the net unchanged.
    neurons.Add(neuron.id, neuron);
    if (neuron is InputNeuron) {
      inputNeurons.Add((InputNeuron)neuron);
    } else if (neuron is OutputNeuron) {
      outputNeurons.Add((OutputNeuron)neuron);
    } else {
      // Any neuron that is neither input nor output must be a HiddenNeuron, or this cast throws.
      HiddenNeuron hiddenNeuron = (HiddenNeuron)neuron;
      // Layers are created on first use, e.g. the first neuron with layer 2 makes layer 2's
      // dictionary.
      if (!hiddenNeuronLayers.ContainsKey(hiddenNeuron.layer)) {
        hiddenNeuronLayers.Add(hiddenNeuron.layer, new Dictionary<string, BaseNeuron>());
      }
      hiddenNeuronLayers[hiddenNeuron.layer].Add(neuron.id, neuron);
    }
  }

  public NNetData GetSerializer() {
    NNetData data = new NNetData();
    data.id = id;
    data.generation = generation;
    // The list is copied, so later additions on either side do not show in the other, though the
    // entries themselves are shared.
    data.history = new List<NNetData.NNetMutateHistory>(history);
    foreach (BaseNeuron neuron in neurons.Values) {
      NNetData.NeuronData neuronData = new NNetData.NeuronData();
      neuronData.id = neuron.id;
      neuronData.type = neuron._base_type;
      neuronData.bias = neuron.bias;
      // Neurons other than hidden ones are saved with layer 0.
      neuronData.layer = neuron is HiddenNeuron ? ((HiddenNeuron)neuron).layer : 0;
      neuronData.origenNNetId = neuron.origenNNetId;
      neuronData.origenGen = neuron.origenGen;
      neuronData.origenSpecies = neuron.origenSpecies;
      foreach (NeuronDep dep in neuron.dependencies) {
        NNetData.NeuronDepData depData = new NNetData.NeuronDepData();
        depData.depNeuronId = dep.depNeuron.id;
        depData.weight = dep.weight;
        depData.enabled = dep.enabled;
        depData.innovationNumber = dep.innovationNumber;
        depData.origenGen = dep.origenGen;
        depData.origenSpecies = dep.origenSpecies;
        depData.origenNNetId = dep.origenNNetId;
        neuronData.dependencies.Add(depData);
      }
      data.neurons.Add(neuronData);
    }
    return data;
  }
}
