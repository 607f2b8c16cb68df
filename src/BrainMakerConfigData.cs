/*
 * Serializable holder for one species' mutation chances, used as JSON-copyable config.
 */
using System;

[Serializable]
public class BrainMakerConfigData {
  public BrainMakerMutationRateData mutationRateData = new BrainMakerMutationRateData();
}
