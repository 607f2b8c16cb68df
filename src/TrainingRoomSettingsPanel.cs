using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Changes the max bot count of the run and its room; input that is not a number is ignored.
/// </summary>
public class TrainingRoomSettingsPanel : MonoBehaviour
{
    public InputField maxBotCountInputField;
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
        maxBotCountInputField.text = ((TrainBasicGameMode)GameManager.instance.gameMode).maxBotCount.ToString();
    }

    void SaveButtonClickEvent()
    {
        int maxBotCount;
        if (int.TryParse(maxBotCountInputField.text, out maxBotCount))
        {
            ((TrainBasicGameMode)GameManager.instance.gameMode).maxBotCount = maxBotCount;
            GameManager.instance.trainingRoomData.maxBotCount = maxBotCount;
        }
    }

    void CloseButtonClickEvent()
    {
        gameObject.SetActive(false);
    }
}
