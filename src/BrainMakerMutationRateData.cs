using System;

/// <summary>
/// Chances from 0 to 1 that BrainMaker applies each mutation; the last three are only shown.
/// </summary>
[Serializable]
public class BrainMakerMutationRateData {
  public float addNewNeuronChance = 0.1f;
  public float addNewNeuronDepChance = 0.2f;
  public float adjustBiasNeuronChance = 0.3f;
  public float setNewNeuronDepWeightChance = 0.3f;
  public float toggleNeuronDepEnabledChance = 0.05f;
  public float BREED_ACTION_interSpecies = 0.1f;
  public float EVOLVE_ACTION_breedChance = 0.3f;
  public float EVOLVE_ACTION_mutateChance = 0.7f;
}
