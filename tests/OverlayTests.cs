/*
 * Tests the overlay panels of a training run through typed commands: the species list, the species
 * stats graph, the breeding, results, settings and save-state panels, and breeding with one
 * species left. PausedRun runs 200 frames, pauses and opens the left menu bar; Point turns a
 * generation and a score into the graph position the stats panel should draw; ExpectedScoreLine
 * and Median rebuild a results line from recorded death scores.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class OverlayTests
{
    /// <summary>A paused run a few generations in, with the left menu bar open.</summary>
    static TrainBasicGameMode PausedRun()
    {
        TrainBasicGameMode mode = Drive.Run(200);
        Drive.Do("click togglePlayButton", "click mainMenuBarLeftButton");
        return mode;
    }

    /// <summary>
    /// x = 600 / generations · generation + 200 and y = 600 / maxScore · score, where generations
    /// is the run's current generation: with 4 generations and a max of 6, generation 2 at score 3
    /// maps to (500, 300).
    /// </summary>
    static Vector3 Point(int generation, float score, float maxScore)
    {
        int generations = ((TrainBasicGameMode)GameManager.instance.gameMode).trainBasicGameModeSaveStateData.generation;
        return new Vector3(600f / generations * generation + 200, 600f / maxScore * score);
    }

    [Fact]
    public void SpeciesListShowsSpeciesBestFirstWithTheChosenOnesStatsAndMembers()
    {
        TrainBasicGameMode mode = PausedRun();
        // Showing, closing and showing again must rebuild the list without extra entries: one
        // content child per species.
        Drive.Do("click speciesListShowButton", "click mainMenuBarLeftButton", "click speciesListShowButton");
        SpeciesListPanel panel = Drive.Menus.speciesListPanel;
        Assert.Equal(mode.speciesManager.species.Count, panel.speciesListSelectScrollView.contentPanel.Count());
        var buttons = panel.speciesListSelectScrollView.speciesObjectSingleButtons.Where(b => b != null && b.gameObject.activeSelf).ToList();
        // Buttons are ordered by LastSortableScore, highest first.
        Assert.Equal(mode.speciesManager.species.Values.OrderByDescending(s => s.LastSortableScore()).Select(s => s.LastSortableScore()), Drive.ShownSpecies().Select(s => s.LastSortableScore()));
        Assert.All(buttons, b => Assert.Equal(b.speciesObject.currentHighSortableScore.ToString(), b.maxScoreText.text));

        SpeciesObject species = buttons[0].speciesObject;
        // Clicking a species fills its age, improvement, score and spawn details and lists its
        // best stored bot as id - score.
        Drive.Do("click speciesListPanel/" + species.id);
        Assert.Equal("Species Age:" + species.speciesAge, panel.specieAgeText.text);
        Assert.Equal("Gen since last improvment: " + species.generationsSinceLastImprovment, panel.generationsSinceLastImprovmentText.text);
        string info = panel.scoreInfoText.text;
        Assert.StartsWith("Organisim Count: " + species.organisims.Count + "\n", info);
        Assert.Contains("Last Max Score: " + species.lastScoreResult.max + " | " + species.lastScoreResult.preCull_max + "\n", info);
        Assert.Contains("Spawn Position: " + species.spawnPosition + "\nSpawn Count This Gen: " + species.spawnCountThisGen, info);
        FitnessSortingBlock.ScoreBlock best = species.fitnessSortingBlock.storedStats[0];
        Assert.Contains(best.botController.id + " - " + best.score + "\n", info);

        // The evolve rate button swaps the score info for the species' mutation rates.
        Drive.Do("click evolveRateButton");
        Assert.Contains("addNewNeuronChance: 0.1\n", panel.scoreInfoText.text);
        Assert.Contains("failedToEvolveRate: " + species.failedToEvolveRate, panel.scoreInfoText.text);

        // Clicking a bot in the species' bot list closes the species list and opens that bot's
        // detail panel.
        Drive.Do("click speciesListPanel/botListScrollView/" + best.botController.id);
        Assert.False(panel.gameObject.activeSelf);
        Assert.True(Drive.Menus.botDetailPanel.gameObject.activeSelf);
        Assert.StartsWith("Id: " + best.botController.id, Drive.Menus.botDetailPanel.infoText.text);
    }

    [Fact]
    public void SpeciesStatsDrawsEachGenerationSpeciesLinesAndHoverLabels()
    {
        TrainBasicGameMode mode = PausedRun();
        Drive.Do("click speciesStatsShowButton");
        SpeciesStatsPanel panel = Drive.Menus.speciesStatsPanel;
        var scores = mode.trainBasicGameModeSaveStateData.generationScores;
        float maxScore = scores.Max(s => s.preCull_max);
        foreach (LineRenderer line in new[] { panel.maxLine, panel.minLine, panel.medianLine, panel.meanLine, panel.preCull_maxLine, panel.preCull_minLine })
        {
            Assert.Equal(scores.Count, line.positionCount);
        }
        for (int g = 0; g < scores.Count; g++)
        {
            Assert.Equal(Point(g, scores[g].max, maxScore), panel.maxLine.GetPosition(g));
            Assert.Equal(Point(g, scores[g].preCull_min, maxScore), panel.preCull_minLine.GetPosition(g));
            // The median is checked in y only, to three decimals.
            Assert.Equal(Point(g, scores[g].median, maxScore).y, panel.medianLine.GetPosition(g).y, 3);
        }

        // A species with more than one entry gives per-species lines with several points;
        // selecting it dims the overall max line to alpha 0.4.
        SpeciesObject species = mode.speciesManager.species.Values.First(s => s.historicalScoreInfo.Count > 1);
        Drive.Do("click speciesStatsPanel/speciesObjectListSelect/" + species.id);
        Assert.Equal(species.historicalScoreInfo.Count, panel.sMaxLine.positionCount);
        Assert.Equal(species.historicalScoreInfo.Count, panel.sMeanLine.positionCount);
        Assert.Equal(0.4f, panel.maxLine.material.color.a);

        GenerationScoreResultData last = species.historicalScoreInfo.Last();
        Vector3 at = Point(last.generation, 0, 1);
        // Hovering at the x of the species' last generation puts the cursor there and shows that
        // generation's stats after one frame.
        Drive.Do("hover speciesStatsPanel " + at.x + " 10", "frames 1");
        Assert.Equal(at.x, panel.timeLineCurser.GetPosition(0).x);
        Assert.Equal("Gen: " + last.generation, panel.genText.text);
        Assert.Equal("Max: " + last.max, panel.maxText.text);
        Assert.Equal("Mean: " + last.mean, panel.meanText.text);

        int generations = scores.Count;
        // Unpausing adds generations, and the open graph grows to match.
        Drive.Do("click togglePlayButton", "frames 100");
        Assert.True(scores.Count > generations);
        Assert.Equal(scores.Count, panel.maxLine.positionCount);
    }

    /// <summary>A generation's results line, worked out from its bots' scores.</summary>
    static string ExpectedScoreLine(int generation, List<float> scores)
    {
        // Scores are sorted high to low and the top half, rounded up, is kept: with [9, 7, 5, 3,
        // 1] kept is [9, 7, 5], giving Max 9 | 9, Min 5 | 1, Mean 7 | 5 and Median 7 | 5, each
        // pair written as kept | all.
        List<float> all = scores.OrderByDescending(s => s).ToList();
        List<float> kept = all.Take((all.Count + 1) / 2).ToList();
        return "Gen " + generation + " - Max: " + kept[0] + " | " + all[0] + "  Min: " + kept.Last() + " | " + all.Last()
            + "  Mean: " + kept.Sum() / kept.Count + " | " + all.Sum() / all.Count + "  Median: " + Median(kept) + " | " + Median(all);
    }

    static float Median(List<float> sorted)
    {
        // An odd count takes the middle item and an even one averages the two middle items, so [9,
        // 7, 5, 3] gives 6.
        int middle = sorted.Count / 2;
        return sorted.Count % 2 == 1 ? sorted[middle] : (sorted[middle - 1] + sorted[middle]) / 2f;
    }

    [Fact]
    public void BreedingResultsSettingsAndStateOverlays()
    {
        // The run's scores by generation, taken from each bot's death.
        Drive.Start();
        Drive.Do("click TrainingRoomsButton", "click newButton", "click runButton");
        TrainBasicGameMode mode = (TrainBasicGameMode)GameManager.instance.gameMode;
        Dictionary<int, List<float>> deaths = new Dictionary<int, List<float>>();
        HashSet<BotController> watched = new HashSet<BotController>();
        for (int frame = 0; frame < 200; frame++)
        {
            // watched.Add returns true only the first time a bot is seen, so each bot gets one
            // listener.
            foreach (BotController bot in GameManager.instance.botManager.GetAliveBots().Where(watched.Add))
            {
                // Captured when the listener is added, so the score is filed under the generation
                // in which the bot was first seen alive.
                int generation = mode.trainBasicGameModeSaveStateData.generation;
                bot.entity.onDestroy.AddListener(e =>
                {
                    if (!deaths.ContainsKey(generation)) deaths[generation] = new List<float>();
                    // The cumulative score is read at the moment the entity is destroyed.
                    deaths[generation].Add(bot.botFitnessController.cumulativeScore);
                });
            }
            Drive.Do("frames 1");
        }
        Drive.Do("click togglePlayButton", "click mainMenuBarLeftButton", "click botBreedingPanelShowButton");
        string[] lines = Drive.Menus.botBreedingPanel.infoText.text.Split('\n');
        Assert.StartsWith("Parent: ", lines[0]);
        // The text after '(' differs between the two parent lines, so two different parents are
        // shown.
        Assert.NotEqual(lines[0].Split('(')[1], lines[1].Split('(')[1]);
        Assert.StartsWith("Child Neurons: ", lines[2]);
        Assert.StartsWith("Compare to ", lines[4]);

        Drive.Do("click mainMenuBarLeftButton", "click trainingRoomResultsButton");
        Assert.False(Drive.Menus.botBreedingPanel.gameObject.activeSelf);
        var scores = mode.trainBasicGameModeSaveStateData.generationScores;
        Assert.True(scores.Count >= 2);
        // Every generation's line must match one recomputed from the scores its bots had when they
        // died.
        Assert.Equal(Enumerable.Range(0, scores.Count).Select(g => ExpectedScoreLine(g, deaths[g])), Drive.Menus.trainingRoomResultsPanel.infoText.text.TrimEnd('\n').Split('\n'));

        Drive.Do("click mainMenuBarLeftButton", "click trainingRoomSettingsButton", "type maxBotCountInputField many", "click trainingRoomSettingsPanel/saveButton");
        Assert.False(Drive.Menus.trainingRoomResultsPanel.gameObject.activeSelf);
        // After a non-number is saved, maxBotCount is 10.
        Assert.Equal(10, mode.maxBotCount);
        Drive.Do("type maxBotCountInputField 3", "click trainingRoomSettingsPanel/saveButton", "click togglePlayButton", "frames 60");
        Assert.Contains("Max Bots: 3 ", Drive.Menus.menuBarPanel.infoText.text);
        Assert.Equal(3, GameManager.instance.trainingRoomData.maxBotCount);
        // After 60 frames with a limit of 3, the menu bar, the room data and the alive bots all
        // agree on 3.
        Assert.Equal(3, GameManager.instance.botManager.GetAliveBots().Count);

        Drive.Do("click mainMenuBarLeftButton", "click trainingRoomSaveStateButton", "click trainingRoomStateManagmentPanel/saveButton");
        Assert.StartsWith("Generation: " + mode.trainBasicGameModeSaveStateData.generation + "\n", Drive.Menus.trainingRoomStateManagmentPanel.infoText.text);
        // Saving writes TrainingRoomStates/<room name>.json under persistentDataPath; reading it
        // back checks the generation, the score count and the last mean.
        string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "TrainingRoomStates", "New Training Room.json"));
        TrainBasicGameModeSaveStateData state = JsonUtility.FromJson<TrainBasicGameModeSaveStateData>(saved);
        Assert.Equal(mode.trainBasicGameModeSaveStateData.generation, state.generation);
        Assert.Equal(scores.Count, state.generationScores.Count);
        Assert.Equal(scores.Last().mean, state.generationScores.Last().mean);
    }

    [Fact]
    public void BreedingWithOneSpeciesLeftReturnsAndTheRunGoesOn()
    {
        TrainBasicGameMode mode = Drive.Run(1);
        // Runs up to 40 rounds of 100 frames, stopping once a single species remains.
        for (int i = 0; i < 40 && mode.speciesManager.species.Count > 1; i++)
        {
            Drive.Do("frames 100");
        }
        Assert.Single(mode.speciesManager.species);
        int generation = mode.trainBasicGameModeSaveStateData.generation;
        // The clicks run on a task with a 5-second limit, so a hang fails the test instead of
        // blocking it.
        Task click = Task.Run(() => Drive.Do("click mainMenuBarLeftButton", "click botBreedingPanelShowButton"));
        Assert.True(click.Wait(5000));
        // With one species the breeding panel stays closed, and later frames still advance
        // generations.
        Assert.False(Drive.Menus.botBreedingPanel.gameObject.activeSelf);
        Drive.Do("frames 100");
        Assert.True(mode.trainBasicGameModeSaveStateData.generation > generation);
    }
}
