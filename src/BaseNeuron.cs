using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A neuron of a bot's network: the sigmoid of its bias plus its weighted enabled inputs.
/// </summary>
public class BaseNeuron {
  public string id;
  public string _base_type;
  public List<NeuronDep> dependencies = new List<NeuronDep>();
  public float bias;
  public float lastValue;
  public bool hasBeenEvaluatedThisTick;
  public string origenNNetId;
  public int origenGen;
  public string origenSpecies;

  /// <summary>
  /// Once a tick; the flag is set first, so a neuron met again in a cycle gives its last value.
  /// </summary>
  public virtual float Evaluate() {
    if (hasBeenEvaluatedThisTick) {
      return lastValue;
    }
    hasBeenEvaluatedThisTick = true;
    float sum = bias;
    foreach (NeuronDep dep in dependencies) {
      if (dep.enabled) {
        dep.lastValue = dep.depNeuron.Evaluate() * dep.weight;
        sum += dep.lastValue;
      }
    }
    lastValue = 1f / (1f + Mathf.Exp(-sum));
    return lastValue;
  }
}
