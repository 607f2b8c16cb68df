using UnityEngine;

/// <summary>
/// Holds the managers and the current game mode and training room; reached through instance.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public BotManager botManager;
    public MenuManager menuManager;
    public GameMode gameMode;
    public TrainingRoomData trainingRoomData;
    public GarbageCollector garbageCollector = new GarbageCollector();
    public CameraManager cameraManager;
    public DebugManager debugManager;
    public PrefabManager prefabManager;
    public BoardManager boardManager;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        menuManager.ShowMainMenu();
    }

    public void Pause()
    {
        Time.timeScale = 0f;
    }

    public void Play()
    {
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Replaces the current game mode with a new component of type T on this object.
    /// </summary>
    public T SetGameMode<T>() where T : GameMode, new()
    {
        if (gameMode != null)
        {
            Destroy(gameMode);
        }
        T newGameMode = gameObject.AddComponent<T>();
        gameMode = newGameMode;
        return newGameMode;
    }

    /// <summary>
    /// Removes and destroys every bot with its entity, clears the board and drops the game mode.
    /// </summary>
    public void DestroyEverything()
    {
        foreach (var bots in new[] { botManager.bots, botManager.longStoredBots })
        {
            foreach (BotController botController in bots.Values)
            {
                if (botController.entity != null)
                {
                    Destroy(botController.entity.gameObject);
                }
                Destroy(botController);
            }
            bots.Clear();
        }
        boardManager.Clear();
        if (gameMode != null)
        {
            Destroy(gameMode);
        }
        gameMode = null;
    }
}
