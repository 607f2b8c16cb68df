/*
 * Makes and changes the networks that bots carry. Populate gives an action's net a fresh id,
 * builds a starting net of inputs wired to four outputs when the net is empty, then applies
 * independent chance-based mutations. MutateNEATNNet applies one structural change. New neurons
 * and dependencies pass through NewGene and AddDep, which stamp them with the net, generation and
 * species they came from, and AddHistory records each mutation on the net. ParseNNetData rebuilds
 * a live net from saved data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds and mutates networks, NEAT style: new genes carry the net, generation and species they
/// came from, and every mutation is written to the net's history.
/// </summary>
public class BrainMaker : MonoBehaviour {
  public static readonly string[] OUTPUT_NAMES = { "up", "right", "down", "left" };

  /// <summary>
  /// Shared by every dependency this component creates and never reset, so each new dependency gets
  /// a higher number. Parsed dependencies keep their saved numbers and leave the counter where it
  /// is.
  /// </summary>
  protected int innovationCount = 0;

  public class Action {
    public BotController parentBotController;
    public NNet resultNNet;
    public BrainMakerMutationRateData mutationRateData;
    public float parentNNetSimilarityScore;
    public bool flagAsFailedToEvolve;
  }

  /// <summary>
  /// Gives the net a new id, fills an empty net with inputs and outputs, then applies each mutation
  /// with its chance.
  /// </summary>
  public void Populate(Action action) {
    NNet nNet = action.resultNNet;
    // The id is set before any gene is made, because NewGene and AddDep stamp the net's id onto
    // each one. The eight characters come from a Guid written without dashes.
    nNet.id = "nnet_" + Guid.NewGuid().ToString("N").Substring(0, 8);
    BrainMakerMutationRateData rates = action.mutationRateData;

    if (nNet.neurons.Count == 0) {
      // There is one input per eye of the room's biology, so input i lines up with eye i when a
      // bot attaches the brain.
      int eyeCount = GameManager.instance.trainingRoomData.botBiologyData.eyes.Count;
      for (int i = 0; i < eyeCount; i++) {
        nNet.AddNeuron(NewGene(new InputNeuron(), "input_" + i, action));
      }
      foreach (string outputName in OUTPUT_NAMES) {
        OutputNeuron output = NewGene(new OutputNeuron(), "output_" + outputName, action);
        foreach (InputNeuron input in nNet.inputNeurons) {
          // Each output starts joined to every input with a random weight between -1 and 1, so
          // four eyes give sixteen dependencies.
          AddDep(output, input, UnityEngine.Random.Range(-1f, 1f), action);
        }
        nNet.AddNeuron(output);
      }
    }

    // Each mutation rolls its own chance, so one call may apply several mutations or none.
    if (UnityEngine.Random.value < rates.addNewNeuronChance) {
      AddNewNeuron(action);
    }
    if (UnityEngine.Random.value < rates.addNewNeuronDepChance) {
      AddNewNeuronDep(action);
    }
    if (UnityEngine.Random.value < rates.adjustBiasNeuronChance) {
      List<BaseNeuron> neurons = NonInputNeurons(nNet);
      BaseNeuron neuron = neurons[UnityEngine.Random.Range(0, neurons.Count)];
      neuron.bias += UnityEngine.Random.Range(-0.5f, 0.5f);
      AddHistory(action, "ADJUST_BIAS", neuron.id);
    }
    // The weight change picks from all dependencies, disabled ones included. The toggle below
    // picks again and may land on the same one.
    NeuronDep dep = RandomDep(nNet, false, out BaseNeuron owner);
    if (dep != null && UnityEngine.Random.value < rates.setNewNeuronDepWeightChance) {
      dep.weight = UnityEngine.Random.Range(-1f, 1f);
      AddHistory(action, "SET_DEP_WEIGHT", owner.id + "|" + dep.depNeuron.id);
    }
    dep = RandomDep(nNet, false, out owner);
    if (dep != null && UnityEngine.Random.value < rates.toggleNeuronDepEnabledChance) {
      dep.enabled = !dep.enabled;
      AddHistory(action, "TOGGLE_DEP", owner.id + "|" + dep.depNeuron.id);
    }
  }

  /// <summary>
  /// One structural mutation: a new neuron where an enabled dependency can be split, else a new
  /// dependency.
  /// </summary>
  public void MutateNEATNNet(Action action) {
    // A net with no enabled dependency cannot be split, so a new dependency is tried instead.
    if (!AddNewNeuron(action)) {
      AddNewNeuronDep(action);
    }
  }

  /// <summary>
  /// Splits a random enabled dependency: it is disabled and a hidden neuron takes its place.
  /// </summary>
  bool AddNewNeuron(Action action) {
    NNet nNet = action.resultNNet;
    NeuronDep dep = RandomDep(nNet, true, out BaseNeuron owner);
    if (dep == null) {
      return false;
    }
    // Example: output_up depending on input_0 with weight 0.7 gets that link disabled. A hidden
    // neuron takes input_0 at weight 1, and output_up gains a link to the hidden neuron at 0.7.
    dep.enabled = false;
    HiddenNeuron hidden = NewGene(new HiddenNeuron(), "hidden_" + nNet.id + "_" + nNet.neurons.Count, action);
    // A hidden neuron fed by an input is at layer 0; one fed by a hidden neuron at layer 2 goes to
    // layer 3.
    hidden.layer = dep.depNeuron is HiddenNeuron ? ((HiddenNeuron)dep.depNeuron).layer + 1 : 0;
    AddDep(hidden, dep.depNeuron, 1f, action);
    AddDep(owner, hidden, dep.weight, action);
    nNet.AddNeuron(hidden);
    AddHistory(action, "ADD_NEURON", hidden.id);
    return true;
  }

  /// <summary>
  /// Joins two neurons not yet joined; an input never gets a dependency.
  /// </summary>
  bool AddNewNeuronDep(Action action) {
    NNet nNet = action.resultNNet;
    List<BaseNeuron> owners = NonInputNeurons(nNet);
    List<BaseNeuron> all = new List<BaseNeuron>(nNet.neurons.Values);
    // Twenty random pairs are tried, skipping a neuron paired with itself or a pair already
    // joined; after twenty misses the net is unchanged. Any non-input neuron can gain a dependency
    // on any neuron, so cycles can form, and Evaluate's per-tick flag stops them.
    for (int attempt = 0; attempt < 20; attempt++) {
      BaseNeuron owner = owners[UnityEngine.Random.Range(0, owners.Count)];
      BaseNeuron target = all[UnityEngine.Random.Range(0, all.Count)];
      if (target == owner || owner.dependencies.Exists(d => d.depNeuron == target)) {
        continue;
      }
      AddDep(owner, target, UnityEngine.Random.Range(-1f, 1f), action);
      AddHistory(action, "ADD_DEP", owner.id + "|" + target.id);
      return true;
    }
    return false;
  }

  List<BaseNeuron> NonInputNeurons(NNet nNet) {
    List<BaseNeuron> neurons = new List<BaseNeuron>();
    foreach (BaseNeuron neuron in nNet.neurons.Values) {
      if (!(neuron is InputNeuron)) {
        neurons.Add(neuron);
      }
    }
    return neurons;
  }

  /// <summary>
  /// Gathers each dependency together with the neuron that owns it, enabled ones only when asked.
  /// The owner is null whenever no dependency is returned.
  /// </summary>
  NeuronDep RandomDep(NNet nNet, bool enabledOnly, out BaseNeuron owner) {
    List<KeyValuePair<BaseNeuron, NeuronDep>> deps = new List<KeyValuePair<BaseNeuron, NeuronDep>>();
    foreach (BaseNeuron neuron in nNet.neurons.Values) {
      foreach (NeuronDep dep in neuron.dependencies) {
        if (dep.enabled || !enabledOnly) {
          deps.Add(new KeyValuePair<BaseNeuron, NeuronDep>(neuron, dep));
        }
      }
    }
    owner = null;
    if (deps.Count == 0) {
      return null;
    }
    KeyValuePair<BaseNeuron, NeuronDep> pick = deps[UnityEngine.Random.Range(0, deps.Count)];
    owner = pick.Key;
    return pick.Value;
  }

  string SpeciesOf(Action action) {
    // Genes made without a parent bot, or whose parent has no species, are marked with the species
    // "none".
    if (action.parentBotController == null || action.parentBotController.speciesObject == null) {
      return "none";
    }
    return action.parentBotController.speciesObject.id;
  }

  T NewGene<T>(T neuron, string id, Action action) where T : BaseNeuron {
    neuron.id = id;
    neuron.origenNNetId = action.resultNNet.id;
    neuron.origenGen = action.resultNNet.generation;
    neuron.origenSpecies = SpeciesOf(action);
    return neuron;
  }

  void AddDep(BaseNeuron owner, BaseNeuron target, float weight, Action action) {
    NeuronDep dep = new NeuronDep();
    dep.depNeuron = target;
    dep.weight = weight;
    dep.innovationNumber = innovationCount++;
    dep.origenNNetId = action.resultNNet.id;
    dep.origenGen = action.resultNNet.generation;
    dep.origenSpecies = SpeciesOf(action);
    owner.dependencies.Add(dep);
  }

  void AddHistory(Action action, string mutation, string targetId) {
    NNetData.NNetMutateHistory entry = new NNetData.NNetMutateHistory();
    entry.generation = action.resultNNet.generation;
    entry.nNetId = action.resultNNet.id;
    entry.mutation = mutation;
    entry.targetId = targetId;
    action.resultNNet.history.Add(entry);
  }

  /// <summary>
  /// Rebuilds a network from its saved form, with the same id, generation and history.
  /// </summary>
  public NNet ParseNNetData(NNetData data) {
    NNet nNet = ScriptableObject.CreateInstance<NNet>();
    nNet.id = data.id;
    nNet.generation = data.generation;
    // The saved history is copied into a new list, so mutating the rebuilt net does not add to the
    // saved data's list.
    nNet.history = new List<NNetData.NNetMutateHistory>(data.history);
    foreach (NNetData.NeuronData neuronData in data.neurons) {
      BaseNeuron neuron;
      switch (neuronData.type) {
        case "input":
          neuron = new InputNeuron();
          break;
        case "output":
          neuron = new OutputNeuron();
          break;
        // Any type other than input or output is built as a hidden neuron with its saved layer.
        default:
          HiddenNeuron hidden = new HiddenNeuron();
          hidden.layer = neuronData.layer;
          neuron = hidden;
          break;
      }
      neuron.id = neuronData.id;
      neuron.bias = neuronData.bias;
      neuron.origenNNetId = neuronData.origenNNetId;
      neuron.origenGen = neuronData.origenGen;
      neuron.origenSpecies = neuronData.origenSpecies;
      nNet.AddNeuron(neuron);
    }
    // Dependencies are added in a second pass, after every neuron exists, so a dependency can
    // point at a neuron listed later in the data.
    foreach (NNetData.NeuronData neuronData in data.neurons) {
      foreach (NNetData.NeuronDepData depData in neuronData.dependencies) {
        NeuronDep dep = new NeuronDep();
        dep.depNeuron = nNet.neurons[depData.depNeuronId];
        dep.weight = depData.weight;
        dep.enabled = depData.enabled;
        dep.innovationNumber = depData.innovationNumber;
        dep.origenGen = depData.origenGen;
        dep.origenSpecies = depData.origenSpecies;
        dep.origenNNetId = depData.origenNNetId;
        nNet.neurons[neuronData.id].dependencies.Add(dep);
      }
    }
    return nNet;
  }
}
