/*
 * Checks menu navigation: start shows only the main menu, Training Rooms lists saved rooms, New
 * opens the edit panel with a default room, and a saved room's button opens that room.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartShowsTheMainMenuAndOnlyIt()
    {
        Drive.Start();
        Assert.Equal(new[] { "mainMenuPanel" }, Drive.ActivePanels());
        Assert.Contains("Text: TrainingRoomsButton", Drive.Do("show"));
    }

    [Fact]
    public void TrainingRoomsListsSavedRoomsAndNewRoomOpensItsEditPanel()
    {
        Drive.Start();
        new TrainingRoomData { name = "Saved Room" }.Save();
        string shown = Drive.Do("click TrainingRoomsButton", "show");
        Assert.Equal(new[] { "trainingRoomListPanel" }, Drive.ActivePanels());
        Assert.Contains("Text: Saved Room", shown);

        shown = Drive.Do("click newButton", "show");
        Assert.Equal(new[] { "trainingRoomEditPanel" }, Drive.ActivePanels());
        Assert.Contains("nameText: New Training Room", shown);
        // A new room comes with 64 tiles already laid.
        Assert.Equal(64, GameManager.instance.trainingRoomData.tiles.Count);
    }

    [Fact]
    public void ASavedRoomButtonOpensThatRoom()
    {
        Drive.Start();
        new TrainingRoomData { name = "Saved Room", maxBotCount = 3 }.Save();
        string shown = Drive.Do("click TrainingRoomsButton", "click Saved Room", "show");
        Assert.Contains("nameText: Saved Room", shown);
        // The saved maxBotCount of 3 shows the room was loaded from its file rather than made new.
        Assert.Equal(3, GameManager.instance.trainingRoomData.maxBotCount);
    }
}
