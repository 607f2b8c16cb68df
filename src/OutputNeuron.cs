/// <summary>
/// A BaseNeuron tagged "output"; NNet.AddNeuron lists it among outputNeurons.
/// </summary>
public class OutputNeuron : BaseNeuron {
  public OutputNeuron() {
    _base_type = "output";
  }
}
