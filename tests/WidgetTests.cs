/*
 * Checks TileFilterForm and LineImage through the Drive and PlayerLoop harness. Form builds a form
 * on a new GameObject, lets Scene.Fill set its references, and runs one frame so the toggles exist
 * before the tests read them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class WidgetTests
{
    static TileFilterForm Form()
    {
        Drive.Start();
        TileFilterForm form = new GameObject("form").AddComponent<TileFilterForm>();
        Scene.Fill(form);
        PlayerLoop.Frame();
        return form;
    }

    [Fact]
    public void TileFilterFormHasOneToggleNamedAfterEachTilePrefab()
    {
        TileFilterForm form = Form();
        // There is one toggle per tile prefab, in prefab order, each named and labelled after its
        // prefab.
        Assert.Equal(new[] { "Grass", "Sand" }, form.tileToggles.ConvertAll(t => t.name));
        Assert.Equal("Sand", form.tileToggles[1].GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void TileFilterFormBindsBothWays()
    {
        TileFilterForm form = Form();
        form.tileToggles[1].isOn = true;
        form.forceClimbToggle.isOn = true;
        // Reading tileFilterData collects the names of the checked toggles and the force-climb
        // flag.
        TileFilterData read = form.tileFilterData;
        Assert.True(read.forceClimb);
        Assert.Equal(new[] { "Sand" }, read.tileTypes);

        TileFilterData data = new TileFilterData();
        data.tileTypes.Add("Grass");
        // Assigning data sets every toggle from it and clears any tile type that is not listed.
        form.tileFilterData = data;
        Assert.True(form.tileToggles[0].isOn);
        Assert.False(form.tileToggles[1].isOn);
        Assert.False(form.forceClimbToggle.isOn);

        // Assigning null leaves the current toggle states as they were.
        form.tileFilterData = null;
        Assert.True(form.tileToggles[0].isOn);
    }

    [Fact]
    public void LineImageHalvesAlphaOnHoverAndReportsItsEventIdOnClick()
    {
        Drive.Start();
        GameObject line = new GameObject("line");
        Image image = line.AddComponent<Image>();
        image.color = new Color(1, 0, 0, 0.8f);
        LineImage lineImage = line.AddComponent<LineImage>();
        lineImage.eventId = "a|b";
        string clicked = null;
        lineImage.onClick.AddListener(id => clicked = id);
        PlayerLoop.Frame();

        Drive.Do("hover line 0 0");
        // Hovering halves the alpha from 0.8 to 0.4, leaving restores it, and a click passes the
        // eventId to listeners.
        Assert.Equal(0.4f, image.color.a, 3);
        Drive.Do("leave line");
        Assert.Equal(0.8f, image.color.a, 3);
        Drive.Do("click line");
        Assert.Equal("a|b", clicked);
    }
}
