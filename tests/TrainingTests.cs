/*
 * Drives a full training run through the Drive harness and checks it end to end. Drive.Run starts
 * a run and returns its game mode, and Drive.Do steps frames or clicks named controls. The tests
 * then read live state from GameManager.instance and the menu panels, so each test depends on the
 * run started at its top. One test builds a SpeciesManager directly and feeds it hand-made bots,
 * which checks species assignment, scoring and extinction without stepping frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrainingTests
{
    /// <summary>
    /// Read fresh from the singleton on every access, so it always follows the run the current test
    /// started.
    /// </summary>
    static BotManager bots { get { return GameManager.instance.botManager; } }

    static List<BotSingleButton> BotButtons()
    {
        // Destroyed or hidden buttons are skipped, so the list matches only what the bot list
        // panel currently shows.
        return Drive.Menus.botListPanel.botListScrollView.botControllerSingleButtons.Where(b => b != null && b.gameObject.activeInHierarchy).ToList();
    }

    [Fact]
    public void BotsSpawnMoveScoreDieAndGenerationsAdvance()
    {
        TrainBasicGameMode mode = Drive.Run(1);
        Assert.Equal(mode.maxBotCount, bots.GetAliveBots().Count);
        int changes = 0;
        // Counts generation-change events so the total can be matched against the saved generation
        // counter after the loop.
        mode.onGenerationChange.AddListener(() => changes++);
        Vector3 start = bots.GetAliveBots()[0].speciesObject.spawnPosition;

        // Steps one frame at a time so the per-bot rules are checked after every frame, not just
        // at the end.
        for (int frame = 0; frame < 300; frame++)
        {
            Drive.Do("frames 1");
            Assert.True(bots.GetAliveBots().Count <= mode.maxBotCount);
            foreach (BotController bot in bots.GetAliveBots())
            {
                Vector3 p = bot.entity.transform.position;
                Assert.NotNull(GameManager.instance.boardManager.GetTile((int)p.x, (int)p.y));
                // A bot that reaches botLifeSpan must already be gone when the frame ends, so no
                // live bot may be at or past it.
                Assert.True(bot.entity.age < GameManager.instance.trainingRoomData.botLifeSpan);
                // Counts the tiles in the bot's memory that are marked as entered. The score must
                // equal that count, e.g. three entered tiles give a score of 3.
                int entered = bot.botMemory.tiles.Values.Sum(column => column.Values.Count(t => t.hasEntered));
                Assert.Equal(entered, bot.botFitnessController.cumulativeScore);
            }
        }
        // At least one live bot must have left the spawn position of the first bot's species.
        Assert.Contains(bots.GetAliveBots(), b => (b.entity.transform.position - start).magnitude > 0);

        TrainBasicGameModeSaveStateData state = mode.trainBasicGameModeSaveStateData;
        Assert.True(state.generation >= 2);
        Assert.Equal(state.generation, changes);
        // One score entry is kept per finished generation, numbered in order, e.g. a generation
        // count of 3 needs entries 0, 1 and 2.
        Assert.Equal(Enumerable.Range(0, state.generation), state.generationScores.Select(s => s.generation));
        Assert.All(state.generationScores, s =>
        {
            // Culling may drop low scorers but keeps the best, so max is unchanged while min, mean
            // and median can only stay the same or rise.
            Assert.Equal(s.preCull_max, s.max);
            Assert.True(s.min >= s.preCull_min && s.mean >= s.preCull_mean && s.median >= s.preCull_median);
        });
        Assert.Contains(mode.speciesManager.species.Values, s => s.historicalScoreInfo.Count > 0);
    }

    [Fact]
    public void MenuBarShowsTheRunAndPausesAndResumesIt()
    {
        TrainBasicGameMode mode = Drive.Run(5);
        string before = Drive.Menus.menuBarPanel.infoText.text;
        // The expected text fixes a time scale of 1 and a cap of 10 bots for this run, and shows
        // the spawn count against 20.
        Assert.Contains("Time Scale: 1    Max Bots: 10    High Score: ", before);
        Assert.Contains("Curr Generation: 0    Spawned this gen: " + mode.spawnCountThisGeneration + " | 20", before);
        Drive.Do("frames 100");
        Assert.NotEqual(before, Drive.Menus.menuBarPanel.infoText.text);

        // Pausing sets the shown time scale to 0.
        Drive.Do("click togglePlayButton");
        Assert.Contains("Time Scale: 0", Drive.Menus.menuBarPanel.infoText.text);
        BotController bot = bots.GetAliveBots()[0];
        Vector3 paused = bot.entity.transform.position;
        int generation = mode.trainBasicGameModeSaveStateData.generation;
        Drive.Do("frames 50");
        // While paused, bots neither move nor age out, so the position and the generation stay
        // fixed through 50 frames.
        Assert.Equal(paused, bot.entity.transform.position);
        Assert.Equal(generation, mode.trainBasicGameModeSaveStateData.generation);

        Drive.Do("click togglePlayButton", "frames 100");
        // Resuming for 100 frames must finish at least one generation.
        Assert.True(mode.trainBasicGameModeSaveStateData.generation > generation);

        // The left menu button toggles its panel, so two clicks hide it again.
        Drive.Do("click mainMenuBarLeftButton");
        Assert.True(Drive.Menus.mainMenuBarLeftPanel.gameObject.activeSelf);
        Drive.Do("click mainMenuBarLeftButton");
        Assert.False(Drive.Menus.mainMenuBarLeftPanel.gameObject.activeSelf);
    }

    [Fact]
    public void BotListFollowsTheLivingBotsAndOpensTheirDetail()
    {
        Drive.Run(1);
        // Right after the start there is one button per live bot, labelled with its id and in
        // GetAliveBots order.
        Assert.Equal(bots.GetAliveBots().Select(b => b.id), BotButtons().Select(b => b.nameText.text));
        Drive.Do("frames 40");
        // After bots die and respawn, the order can differ, so only the sorted sets of ids are
        // compared.
        Assert.Equal(bots.GetAliveBots().Select(b => b.id).OrderBy(i => i), BotButtons().Select(b => b.nameText.text).OrderBy(i => i));
        BotSingleButton button = BotButtons()[0];
        Assert.Equal(button.bot.botFitnessController.cumulativeScore.ToString(), button.scoreText.text);

        // Pausing keeps the clicked bot alive and its score fixed while its detail text is read.
        Drive.Do("click togglePlayButton");
        BotController bot = button.bot;
        Drive.Do("click " + bot.id);
        Assert.False(Drive.Menus.botListPanel.gameObject.activeSelf);
        string detail = Drive.Menus.botDetailPanel.infoText.text;
        Assert.Equal("Id: " + bot.id + "\nSpecies: " + bot.speciesObject.id + "\nScore: " + bot.botFitnessController.cumulativeScore + "\n", detail);

        Drive.Do("click nNetButton");
        Assert.True(Drive.Menus.botNNetPanel.gameObject.activeSelf);
        Drive.Do("click botDetailPanel/saveButton");
        Assert.Equal(bot.id, Drive.Menus.botSavePanel.botNameInputField.text);
        Drive.Do("click botDetailPanel/closeButton");
        Assert.False(Drive.Menus.botDetailPanel.gameObject.activeSelf);
        Assert.True(Drive.Menus.botListPanel.gameObject.activeSelf);
        // Closing the detail panel rebuilds the list with exactly one content entry per live bot.
        Assert.Equal(bots.GetAliveBots().Count, BotButtons().Count);
        Assert.Equal(BotButtons().Count, Drive.Menus.botListPanel.botListScrollView.contentPanel.Count());
    }

    /// <summary>
    /// Sets every connection weight in a new bot's network to one value, which lets the test
    /// control how alike two bots look to the species manager.
    /// </summary>
    static BotController BotWithWeights(float weight)
    {
        BotController bot = bots.InitNewBot();
        foreach (NeuronDep dep in bot.nNet.neurons.Values.SelectMany(n => n.dependencies)) dep.weight = weight;
        return bot;
    }

    [Fact]
    public void SpeciesJoinByParentOrLikenessAndStaleOnesDieOut()
    {
        Drive.Start();
        GameManager gm = GameManager.instance;
        gm.trainingRoomData = new TrainingRoomData { maxSpawnCount = 1 };
        gm.SetGameMode<GameMode>();
        gm.boardManager.PlaceObject(Scene.prefabs["Grass"], "tile", new Vector3(1, 1));
        // The placed bot's position becomes the spawn position of the first species that is
        // created.
        gm.boardManager.PlaceObject(Scene.prefabs["Bot"], "entity", new Vector3(3, 2));
        SpeciesManager manager = new SpeciesManager(gm.trainingRoomData);
        Assert.Null(manager.GetRandom());

        BotController first = BotWithWeights(0.1f);
        SpeciesObject a = manager.AddBot(first, null);
        Assert.Equal(new Vector3(3, 2), a.spawnPosition);
        // A weight of 0.2 is close enough to join species a, while 0.9 starts species b.
        Assert.Same(a, manager.AddBot(BotWithWeights(0.2f), null));
        SpeciesObject b = manager.AddBot(BotWithWeights(0.9f), null);
        Assert.NotSame(a, b);
        // Given a parent, the bot joins the parent's species, even though its weights match b.
        Assert.Same(a, manager.AddBot(BotWithWeights(0.9f), first));
        Assert.Equal(2, manager.realMaxSpawnCount);

        List<BotController> scored = Enumerable.Range(0, 7).Select(i => bots.InitNewBot()).ToList();
        for (int i = 0; i < 7; i++)
        {
            a.AddBot(scored[i]);
            // Bot i scores i, so the block keeps the top five scores (6 down to 2). Bots 0 and 1
            // drop out and are marked for cleanup, and bot 2 stays.
            manager.AddScore(scored[i], i);
        }
        Assert.Equal(new float[] { 6, 5, 4, 3, 2 }, a.fitnessSortingBlock.storedStats.Select(s => s.score));
        Assert.Equal(new[] { true, true, false }, scored.Take(3).Select(bot => bot.readyForCleanup));
        Assert.Equal(6f, manager.globalHighScore);
        Assert.Contains(a.GetRandomHighScoringBotController(), a.fitnessSortingBlock.GetBotControllers());

        int extinct = 0;
        manager.OnSpeciesExtinct(() => extinct++);
        // Species b scores once and never improves, while species a scores 10 plus the generation
        // each round. After generationsToExtinction rounds, only b is removed and the callback
        // fires once.
        manager.AddScore(b.organisims[0], 1);
        manager.EndGeneration(0);
        for (int generation = 1; generation <= manager.generationsToExtinction; generation++)
        {
            Assert.Equal(0, extinct);
            manager.AddScore(a.organisims.Count > 0 ? a.organisims[0] : first, 10 + generation);
            // Adding first back gives species a an organism to score in the next round.
            a.organisims.Add(first);
            manager.EndGeneration(generation);
        }
        Assert.Equal(1, extinct);
        Assert.Equal(new[] { a.id }, manager.species.Keys);
        Assert.True(b.organisims.Count == 0 && b.fitnessSortingBlock.storedStats[0].botController.readyForCleanup);
        // The counter for a resets because its last generation was an improvement.
        Assert.Equal(0, a.generationsSinceLastImprovment);
    }

    [Fact]
    public void ExitLeavesNothingButThePausedMainMenu()
    {
        Drive.Run(30);
        // Exiting must tear down the bots, entities, tiles and the game mode, and leave the time
        // scale at 0.
        Drive.Do("click mainMenuBarLeftButton", "click exitButton");
        Assert.Equal(new[] { "mainMenuPanel" }, Drive.ActivePanels());
        Assert.Empty(bots.bots);
        Assert.Empty(bots.longStoredBots);
        Assert.DoesNotContain(GameObject.scene, go => go.GetComponent<Entity>() != null && go.activeInHierarchy);
        Assert.DoesNotContain(GameObject.scene, go => go.name == "Grass" && go.activeInHierarchy);
        Assert.Empty(GameManager.instance.boardManager.tiles);
        Assert.Null(GameManager.instance.gameMode);
        Assert.Null(GameManager.instance.GetComponent<GameMode>());
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void ASecondRunShowsItsOwnSpeciesAndBreedsItsOwnBots()
    {
        Drive.Run(300);
        // Opens the species list in a first run, exits, starts a new training room, and opens the
        // list again. The shown species must come from the new run's manager.
        Drive.Do("click mainMenuBarLeftButton", "click speciesListShowButton", "click mainMenuBarLeftButton", "click exitButton", "click TrainingRoomsButton", "click newButton", "click runButton", "frames 5",
            "click mainMenuBarLeftButton", "click speciesListShowButton");
        TrainBasicGameMode mode = (TrainBasicGameMode)GameManager.instance.gameMode;
        Assert.NotEmpty(Drive.ShownSpecies());
        Assert.All(Drive.ShownSpecies(), s => Assert.Contains(s, mode.speciesManager.species.Values));

        Drive.Do("click mainMenuBarLeftButton", "click botBreedingPanelShowButton");
        IEnumerable<string> runBots = mode.speciesManager.species.Values.SelectMany(s => s.organisims).Select(b => b.id);
        // The breeding panel must show exactly two parent lines, and the second word of each must
        // be the id of an organism in the current run's species.
        string[] parents = Drive.Menus.botBreedingPanel.infoText.text.Split('\n').Where(l => l.StartsWith("Parent: ")).ToArray();
        Assert.Equal(2, parents.Length);
        Assert.All(parents, line => Assert.Contains(line.Split(' ')[1], runBots));
    }
}
