/*
 * Exercises bot brains on a freshly built scene: NewBot starts the engine, sets a room and a plain
 * GameMode and asks the bot manager for a bot, and Body gives a bot an entity so it counts as
 * alive. The tests follow bots through creation, breeding under chosen mutation rates, removal and
 * long-term parking, JSON round trips, neuron evaluation, and the network, save and dependency
 * views. State lives behind the static GameManager.instance, so every test starts over through
 * NewBot and Drive.Start.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BrainTests
{
    static GameManager gm { get { return GameManager.instance; } }

    /// <summary>A scene with a room and a plain game mode, and one new bot.</summary>
    static BotController NewBot()
    {
        Drive.Start();
        gm.trainingRoomData = new TrainingRoomData { name = "room" };
        gm.SetGameMode<GameMode>();
        return gm.botManager.InitNewBot();
    }

    static Entity Body(BotController bot, int x, int y)
    {
        // Clones the Bot prefab at (x, y) and takes its Entity; attaching it is what puts the bot
        // among GetAliveBots.
        Entity entity = Object.Instantiate(Scene.prefabs["Bot"], new Vector3(x, y), Quaternion.identity).GetComponent<Entity>();
        bot.AttachEntity(entity);
        return entity;
    }

    static BrainMakerMutationRateData NoMutations()
    {
        // All five chances are zero, so Populate applies no mutation and the child test reaches
        // the failed-to-evolve path.
        return new BrainMakerMutationRateData { addNewNeuronChance = 0, addNewNeuronDepChance = 0, adjustBiasNeuronChance = 0, setNewNeuronDepWeightChance = 0, toggleNeuronDepEnabledChance = 0 };
    }

    [Fact]
    public void InitNewBotMakesAPopulatedBot()
    {
        BotController bot = NewBot();
        Assert.Equal("bot_0_0", bot.id);
        Assert.Equal(4, bot.nNet.inputNeurons.Count);
        Assert.Equal(4, bot.nNet.outputNeurons.Count);
        Assert.All(bot.nNet.outputNeurons, o => Assert.True(o.dependencies.Count >= 4));
        Assert.Equal(4, bot.botBiology.eyes.Count);
        Assert.Same(bot.bioInputs[2], bot.nNet.inputNeurons[2].eye);
        Assert.Same(bot, gm.botManager.GetBot("bot_0_0"));
    }

    [Fact]
    public void AChildIsOneGenerationUpAndForcedToDifferWhenPopulateChangedNothing()
    {
        BotController parent = NewBot();
        parent.speciesObject = new SpeciesObject { id = "s", brainMakerMutationRateData = NoMutations() };
        BotController child = gm.botManager.InitNewBot(parent);
        Assert.Equal("bot_1_1", child.id);
        Assert.Equal(parent.nNet.generation + 1, child.nNet.generation);
        // With every mutation chance at zero, Populate changes nothing, so the child is flagged as
        // failed to evolve and is still forced to differ: its similarity score is non-zero and its
        // history records an ADD_NEURON.
        Assert.True(child.brainMakerAction.flagAsFailedToEvolve);
        Assert.NotEqual(0f, child.brainMakerAction.parentNNetSimilarityScore);
        Assert.NotEqual(0f, child.CompareWithBot(parent).score);
        Assert.Contains(child.nNet.history, h => h.mutation == "ADD_NEURON");

        // With addNewNeuronChance at 1 and the other chances at their defaults, Populate itself
        // changes the net, so no flag is set.
        parent.speciesObject.brainMakerMutationRateData = new BrainMakerMutationRateData { addNewNeuronChance = 1 };
        BotController grandChild = gm.botManager.InitNewBot(parent);
        Assert.False(grandChild.brainMakerAction.flagAsFailedToEvolve);
    }

    [Fact]
    public void RemovedBotsAreDestroyedWhenReadyElseParkedUntilReady()
    {
        BotController parked = NewBot();
        BotController ready = gm.botManager.InitNewBot();
        BotController alive = gm.botManager.InitNewBot();
        Body(alive, 0, 0);
        Body(parked, 0, 0);
        // Only bots with an attached entity count as alive, so ready, which has none, is missing;
        // both sides are sorted by id because the order is not asserted.
        Assert.Equal(new[] { alive, parked }.OrderBy(b => b.id), gm.botManager.GetAliveBots().OrderBy(b => b.id));

        ready.readyForCleanup = true;
        gm.botManager.Remove(parked.id);
        gm.botManager.Remove(ready.id);
        gm.botManager.Remove(ready.id);
        gm.botManager.CleanUpBotList();
        // Assert.True(x == null) goes through Object's == overload, which treats a destroyed
        // object as null; Assert.Null would test the raw reference.
        Assert.True(ready == null);
        // The parked bot, not yet ready for cleanup, loses its entity and moves to longStoredBots
        // instead of being destroyed.
        Assert.False(parked.HasAttachedEntity());
        Assert.Same(parked, gm.botManager.longStoredBots[parked.id]);
        Assert.Equal(new[] { alive }, gm.botManager.GetAliveBots());

        gm.botManager.CleanUpLongTermBotList();
        Assert.True(parked != null);
        parked.readyForCleanup = true;
        gm.botManager.CleanUpLongTermBotList();
        Assert.True(parked == null);
        Assert.Empty(gm.botManager.longStoredBots);
    }

    [Fact]
    public void ReRegisteringAParentDeactivatesItsEntity()
    {
        BotController parent = NewBot();
        Entity entity = Body(parent, 0, 0);
        gm.botManager.Remove(parent.id);
        gm.botManager.CleanUpBotList();
        // Cleanup detached the entity, so it is put back by hand before the parent is passed in
        // again with false.
        parent.entity = entity;
        Assert.Same(parent, gm.botManager.InitNewBot(parent, false));
        Assert.Same(parent, gm.botManager.GetBot(parent.id));
        // After the call the parent is the registered bot again, and the reattached entity's
        // GameObject is inactive.
        Assert.False(entity.gameObject.activeSelf);
    }

    [Fact]
    public void ParsingASerializedNetGivesTheSameNet()
    {
        BotController parent = NewBot();
        // Chances of 1 for new neurons and dependency toggles give a net with hidden neurons and
        // toggled dependencies, so the round trip covers more than the starting layout.
        parent.speciesObject = new SpeciesObject { id = "s", brainMakerMutationRateData = new BrainMakerMutationRateData { addNewNeuronChance = 1, toggleNeuronDepEnabledChance = 1 } };
        NNet net = gm.botManager.InitNewBot(parent).nNet;
        string json = JsonUtility.ToJson(net.GetSerializer());
        NNet parsed = gm.botManager.brainMaker.ParseNNetData(JsonUtility.FromJson<NNetData>(json));
        // A Compare score of 0 means no difference between the nets; ids, generation, neuron and
        // layer keys and history text are checked separately.
        Assert.Equal(0f, BreedAction.Compare(net, parsed).score);
        Assert.Equal(net.id, parsed.id);
        Assert.Equal(net.generation, parsed.generation);
        Assert.Equal(net.neurons.Keys, parsed.neurons.Keys);
        Assert.Equal(net.hiddenNeuronLayers.Keys, parsed.hiddenNeuronLayers.Keys);
        Assert.Equal(net.history.Select(h => h.ToString()), parsed.history.Select(h => h.ToString()));
    }

    [Fact]
    public void BreedingAndCompare()
    {
        BotController a = NewBot();
        BotController b = gm.botManager.InitNewBot();
        BreedAction breedAction = new BreedAction();
        breedAction.AddParent(a);
        breedAction.AddParent(b);
        breedAction.Populate();
        NNet child = breedAction.resultNNet;
        Assert.Equal(a.nNet.neurons.Keys, child.neurons.Keys);
        NeuronDep childDep = child.outputNeurons[0].dependencies[0];
        // The child's weight is one parent's weight, taken whole rather than blended.
        Assert.Contains(childDep.weight, new[] { a.nNet.outputNeurons[0].dependencies[0].weight, b.nNet.outputNeurons[0].dependencies[0].weight });

        NNet copy = gm.botManager.brainMaker.ParseNNetData(child.GetSerializer());
        Assert.Equal(0f, BreedAction.Compare(child, copy).score);
        copy.outputNeurons[0].dependencies[0].weight += 0.5f;
        float weightChanged = BreedAction.Compare(child, copy).score;
        Assert.True(weightChanged > 0f);
        copy.outputNeurons[0].dependencies[1].enabled = false;
        float toggled = BreedAction.Compare(child, copy).score;
        // Disabling a dependency adds at least 1 to the score on top of the weight change.
        Assert.True(toggled >= weightChanged + 1f);
        // MutateNEATNNet works on the action's resultNNet in place, which the next assertion
        // relies on to see copy change.
        gm.botManager.brainMaker.MutateNEATNNet(new BrainMaker.Action { resultNNet = copy });
        Assert.True(BreedAction.Compare(child, copy).score > toggled);
    }

    [Fact]
    public void NeuronsEvaluateTheSigmoidOnceATickAndInputsReadTheirEye()
    {
        BotController bot = NewBot();
        gm.boardManager.PlaceObject(Scene.prefabs["Grass"], "tile", new Vector3(0, 0));
        Body(bot, 0, 0);
        // The body and a grass tile sit at (0, 0); the eye there reads 1, and the one at (1, 0),
        // where no tile was placed, reads 0.
        Eye onTile = new Eye(bot, 0, 0);
        Eye offBoard = new Eye(bot, 1, 0);
        Assert.Equal(1f, onTile.GetValue());
        Assert.Equal(0f, offBoard.GetValue());

        InputNeuron input = new InputNeuron { eye = onTile };
        HiddenNeuron hidden = new HiddenNeuron { bias = 0.5f };
        hidden.dependencies.Add(new NeuronDep { depNeuron = input, weight = 2f });
        OutputNeuron output = new OutputNeuron();
        output.dependencies.Add(new NeuronDep { depNeuron = hidden, weight = 1f });
        output.dependencies.Add(new NeuronDep { depNeuron = input, weight = 5f, enabled = false });
        // This dependency closes a loop hidden → output → hidden; hidden reads output's preset
        // lastValue of 0.25 through it instead of evaluating output again.
        hidden.dependencies.Add(new NeuronDep { depNeuron = output, weight = 1f });
        output.lastValue = 0.25f;

        float expectedHidden = 1f / (1f + Mathf.Exp(-(0.5f + 2f + 0.25f)));
        // hidden = sigmoid(0.5 + 2·1 + 1·0.25) = sigmoid(2.75) ≈ 0.9399; output =
        // sigmoid(1·0.9399) ≈ 0.7191, and the disabled weight-5 dependency adds nothing.
        Assert.Equal(1f / (1f + Mathf.Exp(-expectedHidden)), output.Evaluate(), 4);
        Assert.Equal(expectedHidden, hidden.lastValue, 4);
        Assert.Equal(expectedHidden, output.dependencies[0].lastValue, 4);
        float once = output.lastValue;
        hidden.bias = 9f;
        // A second Evaluate returns the stored value without recomputing, so the new bias of 9 has
        // no effect.
        Assert.Equal(once, output.Evaluate());
    }

    [Fact]
    public void NetworkViewDrawsTheNetAndShowsAChosenNeuron()
    {
        BotController bot = NewBot();
        bot.speciesObject = new SpeciesObject { id = "s", brainMakerMutationRateData = new BrainMakerMutationRateData { addNewNeuronChance = 1, addNewNeuronDepChance = 1 } };
        bot = gm.botManager.InitNewBot(bot);
        Body(bot, 0, 0);
        gm.menuManager.ShowNNetView(bot);
        PlayerLoop.Frame();
        BotNNetPanel panel = gm.menuManager.botNNetPanel;
        Transform board = panel.neuronDisplayBoard.transform;
        int depCount = bot.nNet.neurons.Values.Sum(n => n.dependencies.Count);
        Assert.Equal(bot.nNet.neurons.Count, board.Count(t => t.GetComponent<NeuronDisplayPrefab>() != null));
        // Counts only active lines yet expects one per dependency, so disabled dependencies are
        // drawn as active lines too, since depCount counts them all.
        Assert.Equal(depCount, board.Count(t => t.GetComponent<LineRenderer>() != null && t.gameObject.activeSelf));
        string info = panel.infoText.text;
        // Later history entries come first in the info text.
        Assert.True(info.IndexOf(bot.nNet.history[1].ToString()) < info.IndexOf(bot.nNet.history[0].ToString()));
        Assert.Contains("Total Genomes: " + (bot.nNet.neurons.Count + depCount), info);
        Assert.Contains("s - ", info);

        // Clicking OutputNeuron selects the first output neuron, which becomes the debug neuron
        // and fills the info text.
        Drive.Do("click OutputNeuron");
        OutputNeuron chosen = bot.nNet.outputNeurons[0];
        Assert.StartsWith(chosen.id + "\nOutputNeuron\n", panel.infoText.text);
        Assert.Contains("Dep Neruon Id: " + chosen.dependencies[0].depNeuron.id, panel.infoText.text);
        Assert.Same(chosen, gm.debugManager.debugNeuron);
        LineRenderer[] lines = board.Select(t => t.GetComponent<LineRenderer>()).Where(l => l != null).ToArray();
        // Highlighted lines have alpha 0.9; there is one for each enabled dependency of the chosen
        // neuron.
        Assert.Equal(chosen.dependencies.Count(d => d.enabled), lines.Count(l => l.startColor.a == 0.9f));

        Drive.Do("click botNNetPanel/closeButton");
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void SavePanelSavesTheBotUnderTheTypedName()
    {
        BotController bot = NewBot();
        gm.menuManager.botSavePanel.Show(bot);
        PlayerLoop.Frame();
        Assert.Equal(bot.id, gm.menuManager.botSavePanel.botNameInputField.text);
        Drive.Do("type botNameInputField walker", "click botSavePanel/saveButton", "click botSavePanel/closeButton");
        // The typed name picks the file: Bots/walker.json under persistentDataPath, which holds
        // the bot's net.
        string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "Bots", "walker.json"));
        Assert.Equal(bot.nNet.id, JsonUtility.FromJson<BotControllerData>(saved).nNet.id);
        Assert.False(gm.menuManager.botSavePanel.gameObject.activeSelf);
    }

    [Fact]
    public void ConnectNeuronDepsPointsAndSizesEachDependencyToItsMarker()
    {
        BotController bot = NewBot();
        gm.menuManager.ShowNNetView(bot);
        Transform board = gm.menuManager.botNNetPanel.neuronDisplayBoard.transform;
        NeuronDisplayPrefab output = board.Select(t => t.GetComponent<NeuronDisplayPrefab>()).First(n => n != null && n.neuron == bot.nNet.outputNeurons[0]);
        output.ConnectNeuronDeps();
        Transform[] lines = board.Where(t => t.name == "NeuronDep").ToArray();
        Assert.Equal(output.neuron.dependencies.Count, lines.Length);
        NeuronDisplayPrefab target = gm.menuManager.botNNetPanel.GetNeuronDisplayPrefabById(output.neuron.dependencies[0].depNeuron.id);
        Vector3 distance = target.transform.position - output.transform.position;
        // A line's length is the distance between the two markers, and its z rotation is the angle
        // in degrees: a target at (3, 4) from the output gives a size.x of 5 and about 53.13°.
        Assert.Equal(distance.magnitude, lines[0].GetComponentInChildren<SpriteRenderer>().size.x, 3);
        Assert.Equal(System.Math.Atan2(distance.y, distance.x) * 180 / System.Math.PI, lines[0].rotation.z, 3);
    }
}
