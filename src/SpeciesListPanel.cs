/*
 * Shows the species of a TrainBasicGameMode run. Setup fills a selector sorted by score. Choosing
 * a species fills the bot list and makes Update write that species' stats into scoreInfoText each
 * frame. Choosing a bot opens the bot detail panel and closes this one. Init takes the species
 * manager lazily from the current game mode and is called by both Start and Setup, so whichever
 * runs first binds it. A display mode switches the stats text between score details and mutation
 * rates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class SpeciesListPanel : MonoBehaviour
{
    /// <summary>
    /// Modes for the stats text. The evolve rate button selects EVOLVE_RATES, and only Setup sets
    /// BASIC again.
    /// </summary>
    public class DisplayMode
    {
        public const string BASIC = "BASIC";
        public const string EVOLVE_RATES = "EVOLVE_RATES";
    }
    public string displayMode = DisplayMode.BASIC;


    public SpeciesObject selectedSpeciesObject;
    public SpeciesManager speciesManager;
    public Button closeButton;
    public Button evolveRateButton;

    public Text speciesNameText;
    public Text specieAgeText;
    public Text generationsSinceLastImprovmentText;
    public Text scoreInfoText;
    public bool refreshBotsOnUpdate = false;

    public BotListScrollView botListScrollView;

    protected GameObject speciesListSelectScrollViewGameObject;

    public SpeciesListSelectScrollView speciesListSelectScrollView;

    private void Init()
    {
        // Binds speciesManager once. A manager that is already bound, or a missing game mode,
        // leaves the field as it is; otherwise the game mode is cast to TrainBasicGameMode, which
        // throws if it is another type.
        if(speciesManager != null)
        {
            return;
        }

        if(GameManager.instance.gameMode == null)
        {
            return;
        }

        TrainBasicGameMode trainBasicGameMode = (TrainBasicGameMode) GameManager.instance.gameMode;
        speciesManager = trainBasicGameMode.speciesManager;
    }


    void Start()
    {
        Init();

        closeButton.onClick.AddListener(CloseButtonClickEvent);
        // Start needs a game mode to exist: if Init could not bind a manager, this registration
        // throws.
        speciesManager.OnSpeciesExtinct(SpeciesExtinctEvent);

        evolveRateButton.onClick.AddListener(EvolveRateButtonClickEvent);

        // Both the species choice from the selector and the bot choice from the bot list come back
        // to this panel through these listeners.
        speciesListSelectScrollView.onSelectSpeciesObject.AddListener(SpeciesObjectSelectEvent);
        
        botListScrollView.onSelectBotController.AddListener(SelectBotControllerEvent);
    }

    void EvolveRateButtonClickEvent()
    {
        this.displayMode = DisplayMode.EVOLVE_RATES;
    }

    void Update()
    {
        // With no species selected nothing is refreshed, so the texts keep their last values.
        if(this.selectedSpeciesObject == null)
        {
            return;
        }

        specieAgeText.text = "Species Age:" + selectedSpeciesObject.speciesAge.ToString();
        generationsSinceLastImprovmentText.text = "Gen since last improvment: " + selectedSpeciesObject.generationsSinceLastImprovment.ToString();

        switch (this.displayMode)
        {
            case DisplayMode.BASIC:
                // scoreInfoText is rebuilt from empty every frame. Each score row pairs the stored
                // value with its preCull_ counterpart, for example "Last Max Score: 12 | 15".
                scoreInfoText.text = string.Empty;

                scoreInfoText.text += "Organisim Count: " + selectedSpeciesObject.organisims.Count.ToString() + "\n";
                // The score rows are left out until the species has a lastScoreResult.
                if(selectedSpeciesObject.lastScoreResult != null)
                {
                    scoreInfoText.text += "Last MeanAll Score: " + selectedSpeciesObject.lastScoreResult.mean.ToString() + " | " + selectedSpeciesObject.lastScoreResult.preCull_mean.ToString() + "\n";
                    scoreInfoText.text += "Last Median Score: " + selectedSpeciesObject.lastScoreResult.median.ToString() + " | " + selectedSpeciesObject.lastScoreResult.preCull_median.ToString() + "\n";
                    scoreInfoText.text += "Last Max Score: " + selectedSpeciesObject.lastScoreResult.max.ToString() + " | " + selectedSpeciesObject.lastScoreResult.preCull_max.ToString() + "\n";
                    scoreInfoText.text += "Last Min Score: " + selectedSpeciesObject.lastScoreResult.min.ToString() + " | " + selectedSpeciesObject.lastScoreResult.preCull_min.ToString() + "\n";
                }
                scoreInfoText.text += "Curr Sortable Score: " + selectedSpeciesObject.currentHighSortableScore.ToString() + "\n";
                scoreInfoText.text += "-------------------\n";
                scoreInfoText.text += "Spawn Position: " + selectedSpeciesObject.spawnPosition.ToString() + "\n";
                scoreInfoText.text += "Spawn Count This Gen: " + selectedSpeciesObject.spawnCountThisGen.ToString() + "\n";
                scoreInfoText.text += "Member Count: " + selectedSpeciesObject.fitnessSortingBlock.storedStats.Count.ToString() + "\n";
                // Adds one row per stored score block, written as bot id and score.
                foreach (FitnessSortingBlock.ScoreBlock scoreBlock in selectedSpeciesObject.fitnessSortingBlock.storedStats)
                {
                    BotController botController = scoreBlock.botController;
                    scoreInfoText.text += botController.id + " - " + scoreBlock.score.ToString() + "\n";
                }
                break;

            case DisplayMode.EVOLVE_RATES:
                // Lists the species' mutation and breeding rates from brainMakerMutationRateData,
                // then failedToEvolveRate below a divider.
                scoreInfoText.text = string.Empty;
                scoreInfoText.text += "addNewNeuronChance: " + selectedSpeciesObject.brainMakerMutationRateData.addNewNeuronChance + "\n";
                scoreInfoText.text += "addNewNeuronDepChance: " + selectedSpeciesObject.brainMakerMutationRateData.addNewNeuronDepChance + "\n";
                scoreInfoText.text += "adjustBiasNeuronChance: " + selectedSpeciesObject.brainMakerMutationRateData.adjustBiasNeuronChance + "\n";
                scoreInfoText.text += "BREED_ACTION_interSpecies: " + selectedSpeciesObject.brainMakerMutationRateData.BREED_ACTION_interSpecies + "\n";
                scoreInfoText.text += "EVOLVE_ACTION_breedChance: " + selectedSpeciesObject.brainMakerMutationRateData.EVOLVE_ACTION_breedChance + "\n";
                scoreInfoText.text += "EVOLVE_ACTION_mutateChance: " + selectedSpeciesObject.brainMakerMutationRateData.EVOLVE_ACTION_mutateChance + "\n";
                scoreInfoText.text += "setNewNeuronDepWeightChance: " + selectedSpeciesObject.brainMakerMutationRateData.setNewNeuronDepWeightChance + "\n";
                scoreInfoText.text += "toggleNeuronDepEnabledChance: " + selectedSpeciesObject.brainMakerMutationRateData.toggleNeuronDepEnabledChance + "\n";
                scoreInfoText.text += "--------------------------------------------------------\n";
                scoreInfoText.text += "failedToEvolveRate: " + selectedSpeciesObject.failedToEvolveRate + "\n";
                break;
        }



     }

    void CloseButtonClickEvent()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the text to BASIC and gives the selector every species from the bound manager,
    /// ordered by LastSortableScore from highest to lowest. For example, scores of 3, 9 and 5 are
    /// listed as 9, 5, 3. Init runs first, so the manager is bound even if Setup comes before
    /// Start.
    /// </summary>
    public void Setup(IDictionary<string, SpeciesObject> speciesObjects)
    {
        Init();


        this.displayMode = DisplayMode.BASIC;

        var sortedSpeciesObjects = new List<SpeciesObject>(this.speciesManager.species.Values);
        sortedSpeciesObjects.Sort((x, y) => y.LastSortableScore().CompareTo(x.LastSortableScore()));
        this.speciesListSelectScrollView.Setup(sortedSpeciesObjects);
    }

    void SelectBotControllerEvent(BotController botController, BotSingleButton botSingleButton)
    {
        // Opens the chosen bot in the detail panel and hides this panel.
        GameManager.instance.menuManager.botDetailPanel.Setup(botController);
        GameManager.instance.menuManager.botDetailPanel.Show();
        this.gameObject.SetActive(false);
    }

    public void SpeciesObjectSelectEvent(SpeciesObject speciesObject)
    {
        // Records the species that Update reads, and fills the bot list from that species' fitness
        // sorting block.
        this.selectedSpeciesObject = speciesObject;
        this.speciesNameText.text = speciesObject.id;
        this.botListScrollView.Setup(this.selectedSpeciesObject.fitnessSortingBlock.GetBotControllers());
    }

    public void SpeciesExtinctEvent()
    {

    }
}
