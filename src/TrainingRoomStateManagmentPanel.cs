/*
 * Panel over the running TrainBasicGameMode's state: Show lists the generation counter and a score
 * line for each recorded generation, and Save writes that state as JSON under the current room's
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the run's state and saves it under the room's name.
/// </summary>
public class TrainingRoomStateManagmentPanel : MonoBehaviour
{
    public Text infoText;
    public Button saveButton;
    public Button closeButton;

    void Start()
    {
        saveButton.onClick.AddListener(SaveButtonClickEvent);
        closeButton.onClick.AddListener(CloseButtonClickEvent);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Casts without a check, so the current game mode must be a TrainBasicGameMode.
        TrainBasicGameModeSaveStateData state = ((TrainBasicGameMode)GameManager.instance.gameMode).trainBasicGameModeSaveStateData;
        infoText.text = "Generation: " + state.generation + "\n";
        foreach (GenerationScoreResultData score in state.generationScores)
        {
            infoText.text += TrainingRoomResultsPanel.ScoreLine(score) + "\n";
        }
    }

    void SaveButtonClickEvent()
    {
        ((TrainBasicGameMode)GameManager.instance.gameMode).trainBasicGameModeSaveStateData.Save(GameManager.instance.trainingRoomData.name);
    }

    void CloseButtonClickEvent()
    {
        gameObject.SetActive(false);
    }
}
