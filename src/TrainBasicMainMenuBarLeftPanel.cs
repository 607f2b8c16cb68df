/*
 * Connects the left menu bar buttons to panels held by the menu manager. Every handler except exit
 * first hides the overlays and then opens one panel, preparing it from the training game mode
 * where it needs data. Exit instead hides all menus, tears the scene down through the game
 * manager, pauses and shows the main menu. gameMode is looked up once in Start, so the species
 * list and breeding handlers depend on that lookup having found a training mode.
 */
using UnityEngine;
using UnityEngine.UI;


public class TrainBasicMainMenuBarLeftPanel : MonoBehaviour
{
    public TrainBasicGameMode gameMode;
    public Button speciesListShowButton;
    public Button trainingRoomSaveStateButton;
    public Button speciesStatsShowButton;
    public Button botBreedingPanelShowButton;
    public Button trainingRoomSettingsButton;
    public Button trainingRoomResultsButton;
    public Button exitButton;
    // Start is called before the first frame update
    void Start()
    {
        // Null when the current game mode is not a TrainBasicGameMode, as in the level builder,
        // where only exit is of use.
        gameMode = GameManager.instance.gameMode as TrainBasicGameMode;

        speciesListShowButton.onClick.AddListener(SpeciesListShowButtonClick);
        trainingRoomSaveStateButton.onClick.AddListener(TrainingRoomSaveStateButtonClickEvent);
        speciesStatsShowButton.onClick.AddListener(SpeciesStatsShowButtonClickEvent);
        botBreedingPanelShowButton.onClick.AddListener(BotBreedingPanelShowButtonClickEvent);
        trainingRoomSettingsButton.onClick.AddListener(TrainingRoomSettingsButtonClickEvent);
        trainingRoomResultsButton.onClick.AddListener(TrainingRoomResultsButtonEvent);
        exitButton.onClick.AddListener(ExitButtonClickEvent);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void SpeciesListShowButtonClick()
    {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.speciesListPanel.gameObject.SetActive(true);
        // The species list is filled straight from the species manager's collection each time it
        // is opened.
        GameManager.instance.menuManager.speciesListPanel.Setup(gameMode.speciesManager.species);
    }

    void TrainingRoomSaveStateButtonClickEvent()
    {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.trainingRoomStateManagmentPanel.gameObject.SetActive(true);
        GameManager.instance.menuManager.trainingRoomStateManagmentPanel.Show();
    }

    void BotBreedingPanelShowButtonClickEvent()
    {
        GameManager.instance.menuManager.HideOverlays();
        SpeciesObject speciesObject1 = null;
        SpeciesObject speciesObject2 = null;
        // With fewer than two species no distinct pair can exist. The handler then stops after
        // hiding overlays, and no breeding panel opens.
        if (gameMode.speciesManager.species.Count < 2)
        {
            return;
        }

        // Draws random pairs until two species with different ids are found.
        while (speciesObject1 == null || speciesObject2 == null)
        {
            // Both species are redrawn on each pass, so only the pair as a whole has to differ by
            // id. The number of passes depends on the random draws.
            speciesObject1 = gameMode.speciesManager.GetRandom();
            speciesObject2 = gameMode.speciesManager.GetRandom();
            if (speciesObject1.id == speciesObject2.id)
            {
                speciesObject2 = null;
            }
        }

        // Each parent is a random high-scoring bot from its own species. Populate is called before
        // the panel receives the action in Show.
        BreedAction breedAction = new BreedAction();

        breedAction.AddParent(speciesObject1.GetRandomHighScoringBotController());
        breedAction.AddParent(speciesObject2.GetRandomHighScoringBotController());
        breedAction.Populate();
        GameManager.instance.menuManager.botBreedingPanel.gameObject.SetActive(true);
        GameManager.instance.menuManager.botBreedingPanel.Show(breedAction);
    }

    void SpeciesStatsShowButtonClickEvent()
    {
        GameManager.instance.menuManager.HideOverlays();
        // Activated before Show, which rebuilds the stats chart on every open. Show's own Init
        // covers the case where the panel's Start has not run yet.
        GameManager.instance.menuManager.speciesStatsPanel.gameObject.SetActive(true);
        GameManager.instance.menuManager.speciesStatsPanel.Show();
    }

    void TrainingRoomSettingsButtonClickEvent()
    {
        GameManager.instance.menuManager.HideOverlays();
        // Unlike the other panels, the settings and results panels are not activated here. Only
        // their Show is called.
        GameManager.instance.menuManager.trainingRoomSettingsPanel.Show();
    }

    void TrainingRoomResultsButtonEvent()
    {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.trainingRoomResultsPanel.Show();
    }

    void ExitButtonClickEvent()
    {
        // Exit never touches gameMode, so it also works when the current mode is not a training
        // mode.
        GameManager.instance.menuManager.HideAllMenues();
        GameManager.instance.DestroyEverything();
        GameManager.instance.Pause();
        GameManager.instance.menuManager.mainMenuPanel.gameObject.SetActive(true);
    }
}
