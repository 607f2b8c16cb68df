using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the host's scene and drives it with the host's typed commands.
/// </summary>
public static class Drive
{
    public static GameManager Start(int seed = 1)
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "program-tests-" + Path.GetRandomFileName());
        UnityEngine.Random.InitState(seed);
        Scene.Build();
        PlayerLoop.Frame();
        return GameManager.instance;
    }

    public static string Do(params string[] commands)
    {
        StringWriter output = new StringWriter();
        foreach (string command in commands)
        {
            Host.Run(command, output);
        }
        return output.ToString();
    }

    /// <summary>Main menu, Training Rooms, new room, run, then the given frames.</summary>
    public static TrainBasicGameMode Run(int frames, int seed = 1)
    {
        Start(seed);
        Do("click TrainingRoomsButton", "click newButton", "click runButton", "frames " + frames);
        return (TrainBasicGameMode)GameManager.instance.gameMode;
    }

    public static MenuManager Menus { get { return GameManager.instance.menuManager; } }

    /// <summary>The species of the species list's active buttons, in their order.</summary>
    public static SpeciesObject[] ShownSpecies()
    {
        return Menus.speciesListPanel.speciesListSelectScrollView.speciesObjectSingleButtons
            .Where(b => b != null && b.gameObject.activeSelf).Select(b => b.speciesObject).ToArray();
    }

    /// <summary>The names of the MenuManager panels that are active.</summary>
    public static string[] ActivePanels()
    {
        return typeof(MenuManager).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(f => ((Component)f.GetValue(Menus)).gameObject.activeSelf).Select(f => f.Name).ToArray();
    }
}
