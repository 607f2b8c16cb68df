using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scores of every finished generation, a line each.
/// </summary>
public class TrainingRoomResultsPanel : MonoBehaviour
{
    public Text infoText;
    public Button closeButton;

    void Start()
    {
        closeButton.onClick.AddListener(CloseButtonClickEvent);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        TrainBasicGameMode trainBasicGameMode = (TrainBasicGameMode)GameManager.instance.gameMode;
        infoText.text = string.Empty;
        foreach (GenerationScoreResultData score in trainBasicGameMode.trainBasicGameModeSaveStateData.generationScores)
        {
            infoText.text += ScoreLine(score) + "\n";
        }
    }

    /// <summary>
    /// Each value after the cull, then the one before it.
    /// </summary>
    public static string ScoreLine(GenerationScoreResultData score)
    {
        return "Gen " + score.generation + " - Max: " + score.max + " | " + score.preCull_max + "  Min: " + score.min + " | " + score.preCull_min + "  Mean: " + score.mean + " | " + score.preCull_mean + "  Median: " + score.median + " | " + score.preCull_median;
    }

    void CloseButtonClickEvent()
    {
        gameObject.SetActive(false);
    }
}
