/*
 * Starting a run loads the current room onto the board, installs a TrainBasicGameMode, starts
 * play, and points the menu bar and species list at that mode before showing the bot list.
 */
using UnityEngine;

/// <summary>
/// Starts a training run of the current room.
/// </summary>
public class TrainingRoomRunPanel : MonoBehaviour
{
    public void Show()
    {
        GameManager.instance.boardManager.LoadTrainingRoom(GameManager.instance.trainingRoomData);
        TrainBasicGameMode gameMode = GameManager.instance.SetGameMode<TrainBasicGameMode>();
        GameManager.instance.Play();
        MenuManager menuManager = GameManager.instance.menuManager;
        menuManager.mainMenuBarLeftPanel.gameMode = gameMode;
        menuManager.speciesListPanel.speciesManager = gameMode.speciesManager;
        menuManager.menuBarPanel.gameObject.SetActive(true);
        menuManager.botListPanel.gameObject.SetActive(true);
        menuManager.botListPanel.Show();
    }
}
