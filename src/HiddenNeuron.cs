/// <summary>
/// A BaseNeuron tagged "hidden" whose layer picks its NNet layer group.
/// </summary>
public class HiddenNeuron : BaseNeuron {
  public int layer;

  public HiddenNeuron() {
    _base_type = "hidden";
  }
}
