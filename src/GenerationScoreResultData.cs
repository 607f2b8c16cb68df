using System;
using System.Collections.Generic;

/// <summary>
/// A generation's scores: the preCull_ values over all scores, the others over the better half.
/// </summary>
[Serializable]
public class GenerationScoreResultData {
  public int generation;
  public float max;
  public float min;
  public float mean;
  public float median;
  public float preCull_max;
  public float preCull_min;
  public float preCull_mean;
  public float preCull_median;

  /// <summary>
  /// Scores must not be empty.
  /// </summary>
  public static GenerationScoreResultData Create(int generation, List<float> scores) {
    List<float> sorted = new List<float>(scores);
    sorted.Sort((x, y) => y.CompareTo(x));
    GenerationScoreResultData result = new GenerationScoreResultData();
    result.generation = generation;
    Stats(sorted, out result.preCull_max, out result.preCull_min, out result.preCull_mean, out result.preCull_median);
    // The cull keeps the better half, rounded up.
    List<float> kept = sorted.GetRange(0, (sorted.Count + 1) / 2);
    Stats(kept, out result.max, out result.min, out result.mean, out result.median);
    return result;
  }

  static void Stats(List<float> sorted, out float max, out float min, out float mean, out float median) {
    max = sorted[0];
    min = sorted[sorted.Count - 1];
    float sum = 0f;
    foreach (float score in sorted) {
      sum += score;
    }
    mean = sum / sorted.Count;
    int middle = sorted.Count / 2;
    median = sorted.Count % 2 == 1 ? sorted[middle] : (sorted[middle - 1] + sorted[middle]) / 2f;
  }
}
