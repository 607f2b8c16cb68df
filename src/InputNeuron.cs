/// <summary>
/// Gives the value of the eye it is joined to.
/// </summary>
public class InputNeuron : BaseNeuron {
  public Eye eye;

  public InputNeuron() {
    _base_type = "input";
  }

  public override float Evaluate() {
    lastValue = eye.GetValue();
    hasBeenEvaluatedThisTick = true;
    return lastValue;
  }
}
