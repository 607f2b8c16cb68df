/*
 * Checks BotMemory: float slots read zero until set, tile entries are keyed by x then y and made
 * only once, and remembering a tile marks it entered.
 */
using UnityEngine;
using Xunit;

public class BotMemoryTests
{
    [Fact]
    public void FloatsDefaultToZeroAndKeepWhatIsSet()
    {
        Drive.Start();
        BotMemory memory = new BotMemory();
        Assert.Equal(0f, memory.GetFloat(3));
        memory.SetFloat(3, 2.5f);
        Assert.Equal(2.5f, memory.GetFloat(3));
    }

    [Fact]
    public void ATileAddedTwiceIsOneEntry()
    {
        Drive.Start();
        BotMemory memory = new BotMemory();
        Assert.Same(memory.AddTileMemory(1, 2), memory.AddTileMemory(1, 2));
        Assert.Single(memory.tiles[1]);
        Assert.Null(memory.GetTileMemory(2, 1));
    }

    [Fact]
    public void RememberTileMarksTheTileEnteredTruncatingItsPosition()
    {
        Drive.Start();
        BotMemory memory = new BotMemory();
        GameObject tile = new GameObject("tile");
        tile.transform.position = new Vector3(2.7f, -0.5f);
        memory.RememberTile(new WorldEvent(tile));
        // The position (2.7, -0.5) truncates toward zero to (2, 0); rounding down would give a y
        // of -1.
        Assert.True(memory.GetTileMemory(2, 0).hasEntered);
    }
}
