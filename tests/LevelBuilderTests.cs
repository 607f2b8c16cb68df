/*
 * Drives the level builder with typed commands; Edit opens it for a new training room through the
 * main menu, the room list and the edit button. The tests check the mode buttons and their
 * highlight colours, placing and saving tiles and entities and then running the saved room,
 * leaving the builder, zooming open graphs, and dragging the camera.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelBuilderTests
{
    static LevelBuilderSidebarPanel Edit()
    {
        Drive.Start();
        Drive.Do("click TrainingRoomsButton", "click newButton", "click editButton");
        return Drive.Menus.levelBuilderSidebar;
    }

    [Fact]
    public void EditShowsTheBuilderWithModesAndPrefabButtons()
    {
        LevelBuilderSidebarPanel sidebar = Edit();
        // Only these three panels are active once the builder opens, and the game mode becomes
        // LEVEL_BUILDER.
        Assert.Equal(new[] { "levelBuilderSidebar", "menuBarPanel", "levelBuilderMainPanel" }, Drive.ActivePanels());
        Assert.Equal("LEVEL_BUILDER", GameManager.instance.gameMode.type);
        Assert.Equal(new[] { "Grass", "Sand", "Bot" }, sidebar.gameObjectTypeList.Select(b => b.nameText.text));
        Assert.Equal(new[] { "tile", "tile", "entity" }, sidebar.gameObjectTypeList.Select(b => b.type));

        Drive.Do("click moveCameraButton");
        Assert.Equal(LevelBuilderSidebarPanel.LevelBuilderMode.MOVE_CAMERA, sidebar.mode);
        // The active mode's button turns blue and the others turn gray; camera panning is on only
        // in MOVE_CAMERA.
        Assert.Equal(Color.blue, sidebar.moveCameraButton.colors.normalColor);
        Assert.Equal(Color.gray, sidebar.placeObjectsButton.colors.normalColor);
        Assert.True(GameManager.instance.cameraManager.paningEnabled);
        Drive.Do("click selectObjectsButton");
        Assert.Equal(Color.blue, sidebar.selectObjectsButton.colors.normalColor);
        Assert.False(GameManager.instance.cameraManager.paningEnabled);

        Drive.Do("click levelBuilderSidebar/Grass", "click levelBuilderSidebar/Sand");
        // Choosing Sand after Grass moves the selection and the blue highlight to the second
        // button.
        Assert.Same(sidebar.gameObjectTypeList[1], sidebar.levelBuilderGameObjectSelectButton);
        Assert.Equal(Color.blue, sidebar.gameObjectTypeList[1].GetComponent<UnityEngine.UI.Button>().colors.normalColor);
        Assert.Equal(Color.gray, sidebar.gameObjectTypeList[0].GetComponent<UnityEngine.UI.Button>().colors.normalColor);
    }

    [Fact]
    public void PlacingSavingAndRunningTheSavedBoard()
    {
        Edit();
        BoardManager board = GameManager.instance.boardManager;
        Drive.Do("click levelBuilderSidebar/Sand", "click selectObjectsButton", "point levelBuilderMainPanel 2 3");
        // In select mode pointing places nothing, so the new room's tile at (2, 3) stays Grass.
        Assert.Equal("Grass", board.GetTile(2, 3).name);
        Drive.Do("click placeObjectsButton", "point levelBuilderMainPanel 2 3", "click levelBuilderSidebar/Bot", "point levelBuilderMainPanel 1 6");
        Assert.Equal("Sand", board.GetTile(2, 3).name);
        // Exactly one active non-Bot object is at (2, 3), so the Sand tile replaced the Grass one
        // rather than stacking on it.
        Assert.Single(GameObject.scene, go => go.transform.position.Equals(new Vector3(2, 3)) && go.name != "Bot" && go.activeInHierarchy);
        Assert.Equal(new Vector3(1, 6), board.entities.Last().transform.position);

        Drive.Do("click levelBuilderSaveButton");
        TrainingRoomData saved = TrainingRoomData.LoadAll().Single();
        Assert.Equal("New Training Room", saved.name);
        Assert.Contains(saved.tiles, t => t.type == "Sand" && t.x == 2 && t.y == 3);
        // Two entities are saved even though only one Bot was placed here.
        Assert.Equal(2, saved.entities.Count);

        Drive.Menus.ShowTrainingRoomList();
        // Reopening the list and running the saved room rebuilds the board from the file, with the
        // Sand tile and both entities.
        Drive.Do("click New Training Room", "click runButton");
        Assert.Equal("Sand", board.GetTile(2, 3).name);
        Assert.Equal(2, board.entities.Count);
    }

    [Fact]
    public void TheLeftMenuExitsTheBuilderAndStillServesALaterRun()
    {
        Edit();
        Drive.Do("click mainMenuBarLeftButton", "click exitButton");
        // Exiting from the left menu leaves only the main menu, and a run started afterwards still
        // fills the species list with every species.
        Assert.Equal(new[] { "mainMenuPanel" }, Drive.ActivePanels());

        Drive.Do("click TrainingRoomsButton", "click newButton", "click runButton", "frames 100", "click mainMenuBarLeftButton", "click speciesListShowButton");
        TrainBasicGameMode mode = (TrainBasicGameMode)GameManager.instance.gameMode;
        Assert.Equal(mode.speciesManager.species.Values.OrderBy(s => s.id), Drive.ShownSpecies().OrderBy(s => s.id));
    }

    [Fact]
    public void ZoomResizesTheLinesOfOpenGraphs()
    {
        Drive.Run(100);
        Drive.Do("click togglePlayButton", "click mainMenuBarLeftButton", "click speciesStatsShowButton");
        BotController bot = GameManager.instance.botManager.GetAliveBots()[0];
        Drive.Menus.ShowNNetView(bot);
        CameraManager cameraManager = GameManager.instance.cameraManager;
        float zoom = cameraManager.zoom;
        Drive.Do("scroll 2");
        Assert.NotEqual(zoom, cameraManager.zoom);
        float width = cameraManager.UILineBaseWidth();
        Assert.Equal(width, Drive.Menus.speciesStatsPanel.maxLine.startWidth);
        // Lines are drawn in the order of the net's neurons and their dependencies.
        NeuronDep dep = bot.nNet.neurons.Values.SelectMany(n => n.dependencies).First();
        LineRenderer line = Drive.Menus.botNNetPanel.neuronDisplayBoard.transform.Select(t => t.GetComponent<LineRenderer>()).First(l => l != null);
        // Each net line is the base width times |weight| + 0.2: a base of 0.1 and a weight of -0.5
        // give 0.07.
        Assert.Equal(width * (Mathf.Abs(dep.weight) + 0.2f), line.startWidth, 4);
    }

    [Fact]
    public void DragPansTheCameraOnlyInMoveCameraMode()
    {
        Edit();
        Transform cameraTransform = Camera.main.transform;
        Drive.Do("drag 5 5");
        // Outside MOVE_CAMERA a drag leaves the camera at the origin; inside it, a drag of (5, -3)
        // moves the camera by exactly that.
        Assert.Equal(new Vector3(), cameraTransform.position);
        Drive.Do("click moveCameraButton", "drag 5 -3");
        Assert.Equal(new Vector3(5, -3), cameraTransform.position);
    }
}
