/*
 * Keeps the registry of active bots, keyed by id, and creates new ones either from scratch or as
 * mutated children of a parent bot through brainMaker. Each Tick reaches only bots with an
 * attached entity. Removal has two steps: Remove queues an id, and CleanUpBotList later detaches
 * the entity and either destroys the controller or parks it in longStoredBots.
 * CleanUpLongTermBotList destroys parked controllers once readyForCleanup is set. Each new or
 * re-registered controller is announced to the game mode through OnInitBot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BotManager : MonoBehaviour {
  public BrainMaker brainMaker;

  public int botCount;
  /// <summary>
  /// Controllers taken out of bots but not yet marked readyForCleanup; they wait here until
  /// CleanUpLongTermBotList destroys them.
  /// </summary>
  public IDictionary<string, BotController> longStoredBots = new Dictionary<string, BotController>();
  public IDictionary<string, BotController> bots = new Dictionary<string, BotController>();

  /// <summary>
  /// Ids queued by Remove stay in bots until CleanUpBotList runs, so bots is not changed while Tick
  /// or GetAliveBots enumerate it.
  /// </summary>
  protected List<string> toRemove = new List<string>();

  public void Tick() {
    var botIds = bots.Keys;
    foreach (var botId in botIds) {
      if (bots[botId].HasAttachedEntity()) {
        bots[botId].Tick();
      }
    }
  }

  public BotController GetBot(string _key) {
    // The indexer throws KeyNotFoundException for an unknown id; BotIds can be checked first.
    return bots[_key];
  }

  public ICollection<string> BotIds() {
    return bots.Keys;
  }

  public BotController InitNewBot() {
    return this.InitNewBot(null);
  }

  public void Remove(string botId) {
    toRemove.Add(botId);
  }

  public void CleanUpBotList() {
    foreach (string botId in toRemove) {
      if (bots.ContainsKey(botId)) {
        BotController bc = bots[botId];
        // The entity is detached before the controller is either destroyed or stored.
        if (bc.HasAttachedEntity()) {
          bc.DetachEntity();
        }
        // Ready controllers are destroyed at once; the rest move to longStoredBots, and a
        // duplicate id there is skipped so Add does not throw.
        if (bc.readyForCleanup) {
          Object.Destroy(bc);
        } else if (!longStoredBots.ContainsKey(bc.id)) {
          longStoredBots.Add(bc.id, bc);
        }
        bots.Remove(botId);
      }
    }
    toRemove.Clear();
  }

  public void CleanUpLongTermBotList() {
    // Ids are collected first because removing from longStoredBots while enumerating its Values
    // would throw.
    List<string> toRemove = new List<string>();
    foreach (BotController bc in longStoredBots.Values) {
      if (bc.readyForCleanup) {
        toRemove.Add(bc.id);
      }
    }
    foreach (string botId in toRemove) {
      if (longStoredBots.ContainsKey(botId)) {
        BotController bc = longStoredBots[botId];
        Object.Destroy(bc);
        longStoredBots.Remove(botId);
      } else {
        Debug.LogError("Failed to remove form Bots List Long: " + botId);
      }
    }
  }

  //Create a new functional bot
  public BotController InitNewBot(BotController parentBotController) {
    return InitNewBot(parentBotController, true);

  }

  /// <summary>
  /// With spawnAsParent false, the parent itself is re-registered with its entity deactivated: no
  /// brain is built, botCount is unchanged, and parentBotController must not be null.
  /// </summary>
  public BotController InitNewBot(BotController parentBotController, bool spawnAsParent) {
    NNet newNet = null;
    BotController botCont = null;

    // Attach Parent Bot
    if (!spawnAsParent) {
      botCont = parentBotController;

      // Disables the entity
      if (botCont.entity != null) {
        botCont.entity.gameObject.SetActive(false);
      }

      if (!bots.ContainsKey(botCont.id)) {
        bots.Add(botCont.id, botCont);
      }

      GameManager.instance.gameMode.OnInitBot(botCont);

      return botCont;
    }

    BrainMaker.Action ba = null;


    // A bot with no parent gets a new NNet filled by brainMaker with the global mutation rates,
    // plus a randomly mutated copy of the default biology; with botCount 5 its id is "bot_0_5".
    if (parentBotController == null) {
      int newBotCount = 0;
      if (newNet != null) {
        newBotCount = newNet.generation;
      } else {
        newNet = ScriptableObject.CreateInstance<NNet>();
      }
      var botId = "bot_" + newBotCount + "_" + botCount;
      botCont = ScriptableObject.CreateInstance<BotController>();
      botCont.Init(botId);

      ba = new BrainMaker.Action();
      ba.parentBotController = parentBotController;
      ba.resultNNet = newNet;
      ba.mutationRateData = GameManager.instance.trainingRoomData.brainMakerConfigData.mutationRateData;

      brainMaker.Populate(ba);
      botCont.botBiology = GameManager.instance.trainingRoomData.botBiologyData.MutateRandom(); // Do the mutation here.
      botCont.botBiology.PopulateRandom();

      botCont.AttachBrain(ba.resultNNet);

    } else {
      // A child gets a copy of the parent's net made by serializing and parsing it, raised one
      // generation and mutated with the species' rates; with a parent at generation 3 and botCount
      // 7 its id is "bot_4_7".
      ba = new BrainMaker.Action();
      NNetData resultNetData = parentBotController.nNet.GetSerializer();

      var botId = "bot_" + (parentBotController.nNet.generation + 1) + "_" + botCount;
      botCont = ScriptableObject.CreateInstance<BotController>();
      botCont.Init(botId);

      ba.resultNNet = brainMaker.ParseNNetData(resultNetData);
      ba.resultNNet.generation++;
      ba.mutationRateData = parentBotController.speciesObject.brainMakerMutationRateData;
      // This generation check and the later ones only log an error; they do not stop creation.
      if (ba.resultNNet.generation != parentBotController.nNet.generation + 1) {
        Debug.LogError("1 - BotGeneration Missmatch");
      }
      ba.parentBotController = parentBotController;
      brainMaker.Populate(ba);

      if (ba.resultNNet.generation != parentBotController.nNet.generation + 1) {
        Debug.LogError("2 - BotGeneration Missmatch");
      }

      botCont.botBiology = parentBotController.botBiology.MutateRandom();
      botCont.AttachBrain(ba.resultNNet);
      BreedAction.CompareResult cr = botCont.CompareWithBot(parentBotController);
      ba.parentNNetSimilarityScore = cr.score;

      // A similarity score of exactly zero flags the child as failed to evolve and triggers one
      // extra NEAT mutation and a new comparison; the second score is kept whatever its value.
      if (cr.score.Equals(0.0f)) {
        ba.flagAsFailedToEvolve = true;
        brainMaker.MutateNEATNNet(ba);
        botCont.AttachBrain(ba.resultNNet);
        cr = botCont.CompareWithBot(parentBotController);
        ba.parentNNetSimilarityScore = cr.score;
      }
    }

    // botCount rises only after its value is used in the id, so each new bot gets a different
    // suffix; Add throws if the id is already present.
    bots.Add(botCont.id, botCont);
    botCount++;
    GameManager.instance.gameMode.OnInitBot(botCont);

    if (parentBotController != null && botCont.nNet.generation != parentBotController.nNet.generation + 1) {
      Debug.LogError("3 - BotGeneration Missmatch: " + botCont.nNet.generation + " != " + (parentBotController.nNet.generation + 1));
    }
    botCont.brainMakerAction = ba;
    return botCont;
  }

  public List<BotController> GetAliveBots() {
    List<BotController> aliveBots = new List<BotController> ();
    foreach (string botId in bots.Keys) {
      var botController = bots [botId];
      // Bots without an entity are skipped before isAlive is called on it.
      if (botController.HasAttachedEntity () && botController.entity.isAlive ()) {
        aliveBots.Add (botController);
      }
    }
    return aliveBots;
  }

}
