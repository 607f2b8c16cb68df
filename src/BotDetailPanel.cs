/*
 * Shows one bot. Setup writes its id, species and cumulative score, and Show activates the panel.
 * The buttons act on the bot from the last Setup: they open its network view or the save panel,
 * while close hides the right-hand panels and returns to the bot list. Setup needs the bot to have
 * a species and a fitness controller.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One bot's id, species and score, with its network view and save panel.
/// </summary>
public class BotDetailPanel : MonoBehaviour
{
    public BotController botController;
    public Text infoText;
    public Button nNetButton;
    public Button saveButton;
    public Button closeButton;

    void Start()
    {
        nNetButton.onClick.AddListener(NNetButtonClickEvent);
        saveButton.onClick.AddListener(SaveButtonClickEvent);
        closeButton.onClick.AddListener(CloseButtonClickEvent);
    }

    public void Setup(BotController _botController)
    {
        botController = _botController;
        infoText.text = "Id: " + botController.id + "\n";
        infoText.text += "Species: " + botController.speciesObject.id + "\n";
        // The score is read once here, so the text keeps that value until Setup runs again.
        infoText.text += "Score: " + botController.botFitnessController.cumulativeScore + "\n";
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    void NNetButtonClickEvent()
    {
        GameManager.instance.menuManager.ShowNNetView(botController);
    }

    void SaveButtonClickEvent()
    {
        GameManager.instance.menuManager.botSavePanel.Show(botController);
    }

    void CloseButtonClickEvent()
    {
        MenuManager menuManager = GameManager.instance.menuManager;
        menuManager.HideRightHandPanels();
        menuManager.botListPanel.gameObject.SetActive(true);
        menuManager.botListPanel.Show();
    }
}
