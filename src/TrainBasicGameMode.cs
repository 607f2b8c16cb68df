/*
 * Each unpaused frame ticks and prunes the bot manager, then spawns until maxBotCount bots are
 * alive or speciesManager.realMaxSpawnCount spawns have been used this generation. SpawnBot sets
 * spawningParent only around its InitNewBot call, so OnInitBot registers a bot made there under
 * the chosen parent. When a bot's entity is destroyed, the bot hands its cumulative score to its
 * species and to this generation's list, then leaves the bot manager. Once the quota is spent and
 * nothing is alive, EndGeneration records the scores and advances the generation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Basic training: one tick a frame, bots spawned from species parents onto the board, and a new
/// generation once all of a generation's spawns are dead.
/// </summary>
public class TrainBasicGameMode : GameMode
{
    /// <summary>
    /// Cap on bots alive at once; TrainingRoomSettingsPanel can change it during a run.
    /// </summary>
    public int maxBotCount;
    public SpeciesManager speciesManager;
    public TrainBasicGameModeSaveStateData trainBasicGameModeSaveStateData = new TrainBasicGameModeSaveStateData();
    public int spawnCountThisGeneration = 0;
    public UnityEvent onGenerationChange = new UnityEvent();
    protected List<float> scoresThisGeneration = new List<float>();
    protected BotController spawningParent;

    void Awake()
    {
        type = "TRAIN_BASIC";
        // Needs GameManager.instance.trainingRoomData to hold the room before this behaviour
        // awakes.
        maxBotCount = GameManager.instance.trainingRoomData.maxBotCount;
        speciesManager = new SpeciesManager(GameManager.instance.trainingRoomData);
    }

    public override void OnInitBot(BotController botController)
    {
        speciesManager.AddBot(botController, spawningParent);
        spawnCountThisGeneration++;
    }

    void Update()
    {
        // Only an exact time scale of 0 pauses; any other value runs a full step.
        if (Time.timeScale.Equals(0f))
        {
            return;
        }
        BotManager botManager = GameManager.instance.botManager;
        botManager.Tick();
        botManager.CleanUpBotList();
        botManager.CleanUpLongTermBotList();

        int aliveCount = botManager.GetAliveBots().Count;
        // aliveCount is raised locally for each spawn. With a cap of 10, a quota of 20, 7 alive
        // and 15 spawned, three bots spawn, which leaves 18 spawned.
        while (aliveCount < maxBotCount && spawnCountThisGeneration < speciesManager.realMaxSpawnCount)
        {
            SpawnBot();
            aliveCount++;
        }

        // aliveCount includes this frame's spawns, so a generation never ends on a frame that
        // spawned.
        if (aliveCount == 0 && spawnCountThisGeneration >= speciesManager.realMaxSpawnCount)
        {
            EndGeneration();
        }
    }

    /// <summary>
    /// A new bot in the first generation, later a child of a random species' high-scoring bot, with
    /// a Bot entity at its species' spawn position.
    /// </summary>
    void SpawnBot()
    {
        SpeciesObject parentSpecies = trainBasicGameModeSaveStateData.generation == 0 ? null : speciesManager.GetRandom();
        spawningParent = parentSpecies == null ? null : parentSpecies.GetRandomHighScoringBotController();
        BotController botController = GameManager.instance.botManager.InitNewBot(spawningParent);
        spawningParent = null;

        GameObject entityPrefab = GameManager.instance.prefabManager.GetPrefab("entity", "Bot");
        // Reads the species the new bot already has when InitNewBot returns.
        GameObject entityObject = Instantiate(entityPrefab, botController.speciesObject.spawnPosition, Quaternion.identity);
        Entity entity = entityObject.GetComponent<Entity>();
        botController.AttachEntity(entity);
        entity.onDestroy.AddListener(worldEvent => OnBotDestroyed(botController));

        BotListPanel botListPanel = GameManager.instance.menuManager.botListPanel;
        // Bots spawned while the list panel is hidden are not added to it here.
        if (botListPanel.isActiveAndEnabled)
        {
            botListPanel.botListScrollView.AddGameObject(botController);
        }
    }

    void OnBotDestroyed(BotController botController)
    {
        float score = botController.botFitnessController.cumulativeScore;
        speciesManager.AddScore(botController, score);
        scoresThisGeneration.Add(score);
        GameManager.instance.botManager.Remove(botController.id);
    }

    void EndGeneration()
    {
        int generation = trainBasicGameModeSaveStateData.generation;
        // A generation in which no bot was destroyed adds no result, though its number is still
        // used up.
        if (scoresThisGeneration.Count > 0)
        {
            trainBasicGameModeSaveStateData.generationScores.Add(GenerationScoreResultData.Create(generation, scoresThisGeneration));
        }
        speciesManager.EndGeneration(generation);
        scoresThisGeneration.Clear();
        spawnCountThisGeneration = 0;
        trainBasicGameModeSaveStateData.generation++;
        // Listeners see the already incremented generation.
        onGenerationChange.Invoke();
    }
}
