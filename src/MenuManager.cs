/*
 * Holds a reference to every UI panel and switches screens by activating and deactivating their
 * game objects. Each full-screen Show method first calls HideAllMenues and then enables its
 * target, so only the requested screen stays visible. ShowNNetView and ShowBotDetail instead open
 * a panel over whatever is already showing. HideOverlays and HideRightHandPanels close smaller
 * groups without touching the base screen. Every panel field must be assigned, because the hide
 * methods dereference the fields without checks.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public InGameOverlayCanvas inGameOverlayCanvas;
    public LevelBuilderSidebarPanel levelBuilderSidebar;
    public MainMenuPanel mainMenuPanel;
    public BotListPanel botListPanel;
    public BotDetailPanel botDetailPanel;
    public TrainingRoomRunPanel trainingRoomRunPanel;
    public MenuBarPanel menuBarPanel;
    public TrainingRoomListPanel trainingRoomListPanel;
    public TrainingRoomEditPanel trainingRoomEditPanel;
    public DebugPanel debugPanel;
    public BotNNetPanel botNNetPanel;
    public BrainMakerPanel brainMakerPanel;
    public TrainingRoomResultsPanel trainingRoomResultsPanel;
    public SpeciesListPanel speciesListPanel;
    public TrainingRoomStateManagmentPanel trainingRoomStateManagmentPanel;
    public BotBreedingPanel botBreedingPanel;
    public SpeciesStatsPanel speciesStatsPanel;
    public FitnessManagerConfigPanel fitnessManagerConfigPanel;
    public TrainingRoomSettingsPanel trainingRoomSettingsPanel;
    public LevelBuilderMainPanel levelBuilderMainPanel;
    public TrainBasicMainMenuBarLeftPanel mainMenuBarLeftPanel;
    public DisplaySettingsPanel displaySettingsPanel;
    public LevelBuilderSelectedTilesPanel levelBuilderSelectedTilesPanel;
    public LevelBuilderSelectedEntityPanel levelBuilderSelectedEntityPanel;
    public BotSavePanel botSavePanel;
    public ChallengeRunPanel challengeRunPanel;

    public void ShowMainMenu()
    {
        this.HideAllMenues();
        mainMenuPanel.gameObject.SetActive(true);
    }

    public void ShowTrainingRoomList()
    {
        this.HideAllMenues();
        // Show runs while the list panel is still inactive, and the panel is activated only
        // afterwards.
        this.trainingRoomListPanel.Show();
        this.trainingRoomListPanel.gameObject.SetActive(true);
    }

    public void ShowTrainingRoomRun()
    {
        this.HideAllMenues();
        this.trainingRoomRunPanel.Show();
        this.trainingRoomRunPanel.gameObject.SetActive(true);
    }

    public void ShowTrainingRoomEdit(TrainingRoomData trainingRoomData)
    {
        this.HideAllMenues();
        // The data is stored on GameManager before the edit panel is activated, so it is already
        // set when the panel becomes active.
        GameManager.instance.trainingRoomData = trainingRoomData;
        this.trainingRoomEditPanel.gameObject.SetActive(true);
    }

    public void ShowTrainingRoomEditUI()
    {
        HideAllMenues();
        // Here the sidebar is activated before its Show rebuilds the object buttons. The menu bar
        // and the level builder main panel are turned back on after HideAllMenues switched them
        // off.
        levelBuilderSidebar.gameObject.SetActive(true);
        this.levelBuilderSidebar.Show();

        this.menuBarPanel.gameObject.SetActive(true);
        levelBuilderMainPanel.gameObject.SetActive(true);
    }

    public void ShowNNetView(BotController botController)
    {
        // Opens the network view without hiding other panels, then hands it the bot to display.
        botNNetPanel.gameObject.SetActive(true);
        botNNetPanel.Show(botController);
    }

    public void ShowBotDetail(BotController botController)
    {
        // Swaps the bot list for the detail panel and fills the detail panel from the given bot.
        botListPanel.gameObject.SetActive(false);
        botDetailPanel.gameObject.SetActive(true);
        botDetailPanel.Setup(botController);
    }

    public void HideAllMenues()
    {
        // Deactivates every panel field except inGameOverlayCanvas. A panel field added to this
        // class must also be listed here, or it will stay visible across screen changes.
        this.mainMenuPanel.gameObject.SetActive(false);
        this.trainingRoomRunPanel.gameObject.SetActive(false);
        this.trainingRoomListPanel.gameObject.SetActive(false);
        levelBuilderSidebar.gameObject.SetActive(false);
        botListPanel.gameObject.SetActive(false);
        this.menuBarPanel.gameObject.SetActive(false);
        this.trainingRoomEditPanel.gameObject.SetActive(false);
        this.debugPanel.gameObject.SetActive(false);
        botDetailPanel.gameObject.SetActive(false);
        botNNetPanel.gameObject.SetActive(false);
        brainMakerPanel.gameObject.SetActive(false);
        trainingRoomResultsPanel.gameObject.SetActive(false);
        speciesListPanel.gameObject.SetActive(false);
        trainingRoomStateManagmentPanel.gameObject.SetActive(false);
        botBreedingPanel.gameObject.SetActive(false);
        speciesStatsPanel.gameObject.SetActive(false);
        fitnessManagerConfigPanel.gameObject.SetActive(false);
        trainingRoomSettingsPanel.gameObject.SetActive(false);
        levelBuilderMainPanel.gameObject.SetActive(false);
        mainMenuBarLeftPanel.gameObject.SetActive(false);
        displaySettingsPanel.gameObject.SetActive(false);
        levelBuilderSelectedTilesPanel.gameObject.SetActive(false);
        levelBuilderSelectedEntityPanel.gameObject.SetActive(false);
        botSavePanel.gameObject.SetActive(false);
        challengeRunPanel.gameObject.SetActive(false);
    }

    public void HideOverlays()
    {
        // Closes these eleven panels and leaves the run, list, edit, menu bar, bot list and bot
        // detail panels as they are.
        botNNetPanel.gameObject.SetActive(false);
        speciesListPanel.gameObject.SetActive(false);
        botBreedingPanel.gameObject.SetActive(false);
        trainingRoomStateManagmentPanel.gameObject.SetActive(false);
        trainingRoomSettingsPanel.gameObject.SetActive(false);
        fitnessManagerConfigPanel.gameObject.SetActive(false);
        mainMenuBarLeftPanel.gameObject.SetActive(false);
        displaySettingsPanel.gameObject.SetActive(false);
        botSavePanel.gameObject.SetActive(false);
        trainingRoomResultsPanel.gameObject.SetActive(false);
        speciesStatsPanel.gameObject.SetActive(false);
    }

    public void HideRightHandPanels()
    {
        // Closes only the bot detail and bot list panels.
        botDetailPanel.gameObject.SetActive(false);
        botListPanel.gameObject.SetActive(false);
    }
}
