/// <summary>
/// A weighted link: the owning neuron reads depNeuron.
/// </summary>
public class NeuronDep {
  public BaseNeuron depNeuron;
  public float weight;
  public bool enabled = true;
  public float lastValue;
  public int innovationNumber;
  public int origenGen;
  public string origenSpecies;
  public string origenNNetId;
}
