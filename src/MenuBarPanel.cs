/*
 * Runs the top menu bar. One button toggles the game between paused and playing, another toggles
 * the left main menu panel, and each frame a status line is rebuilt from the current game mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuBarPanel : MonoBehaviour
{

    public Button togglePlayButton;
    public Button mainMenuBarLeftButton;
    public Text infoText;


    // Use this for initialization
    void Start() {
        mainMenuBarLeftButton.onClick.AddListener(MainMenuBarLeftButtonClickEvent);
        togglePlayButton.onClick.AddListener(TogglePlayButtonClickEvent);
    }

    void TogglePlayButtonClickEvent()
    {
        // A Time.timeScale above zero counts as playing, so the click pauses; at zero it resumes.
        if (Time.timeScale > 0f)
        {
            GameManager.instance.Pause();
        } else {
            GameManager.instance.Play();
        }
    }

    /// <summary>
    /// isActiveAndEnabled is also false when a parent object is inactive or the component is
    /// disabled, and in that case the click activates the panel's own object.
    /// </summary>
    void MainMenuBarLeftButtonClickEvent()
    {
        // If active, disable!
        // Else enable!

        if (GameManager.instance.menuManager.mainMenuBarLeftPanel.isActiveAndEnabled)
        {
            GameManager.instance.menuManager.mainMenuBarLeftPanel.gameObject.SetActive(false);
        } else {
            GameManager.instance.menuManager.mainMenuBarLeftPanel.gameObject.SetActive(true);
        }
        
    }

    void Update()
    {
        // The text is rebuilt from scratch every frame, and only for the TRAIN_BASIC game type,
        // whose game mode is cast to TrainBasicGameMode. Other types leave the last text in place.
        // Fields are separated by spaces, for example "Time Scale: 1    ".
        switch (GameManager.instance.gameMode.type)
        {
            case "TRAIN_BASIC":
                TrainBasicGameMode trainBasicGameMode = (TrainBasicGameMode)GameManager.instance.gameMode;

                infoText.text = "Time Scale: " + Time.timeScale + "    ";
                infoText.text += "Max Bots: " + trainBasicGameMode.maxBotCount + "    ";
                if (trainBasicGameMode.speciesManager != null)
                {
                    infoText.text += "High Score: " + trainBasicGameMode.speciesManager.globalHighScore.ToString() + "    ";
                }
                infoText.text += "Curr Generation: " + trainBasicGameMode.trainBasicGameModeSaveStateData.generation.ToString() + "    ";

                // Shows the spawns so far this generation against the species manager's
                // realMaxSpawnCount, for example "Spawned this gen: 12 | 40".
                infoText.text += "Spawned this gen: " + trainBasicGameMode.spawnCountThisGeneration.ToString() + " | " + trainBasicGameMode.speciesManager.realMaxSpawnCount.ToString() + "     ";
                break;
        }

    }

}
