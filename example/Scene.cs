// The host's scene: what a Unity scene file and its prefab assets would hold, built in code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// One 800 by 600 rectangle at the origin, used as the size of every menu panel and of the
    /// neuron and stat boards.
    /// </summary>
    public static readonly Rect boardRect = new Rect(0, 0, 800, 600);

    /// <summary>Prefab assets by name, kept under one inactive holder so they never run.</summary>
    public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// Inactive, so every prefab under it is inactive in the hierarchy and is skipped by the host's
    /// searches and listing.
    /// </summary>
    static GameObject prefabHolder;

    public static GameManager Build()
    {
        // The player loop and the prefab table are replaced, so a second Build starts from nothing
        // rather than adding to an earlier scene.
        PlayerLoop.Reset();
        prefabs = new Dictionary<string, GameObject>();
        prefabHolder = new GameObject("Prefabs");
        prefabHolder.SetActive(false);

        // Prefabs are made before the managers and panels because PrefabManager and Fill look them
        // up by name in the table.
        Prefab("Grass");
        Prefab("Sand");
        Prefab("Bot", typeof(Entity));
        // The child Text lets a room button be found by the words it shows.
        Child(Prefab("RoomButton", typeof(Button)), "Text").AddComponent<Text>();
        Prefab("BotSingleButton", typeof(Button), typeof(BotSingleButton));
        Prefab("SpeciesObjectSingleButton", typeof(Button), typeof(SpeciesObjectSingleButton));
        Prefab("LevelBuilderGameObjectSelectButton", typeof(Button), typeof(LevelBuilderGameObjectSelectButton));
        Child(Prefab("NeuronDep"), "sprite").AddComponent<SpriteRenderer>();
        Prefab("NeuronDisplayPrefab", typeof(NeuronDisplayPrefab));
        Prefab("StatsText", typeof(Text));
        Prefab("Toggle", typeof(Toggle));
        Child(prefabs["Toggle"], "Text").AddComponent<Text>();

        GameObject managers = new GameObject("GameManager");
        GameManager gameManager = managers.AddComponent<GameManager>();
        gameManager.botManager = managers.AddComponent<BotManager>();
        gameManager.botManager.brainMaker = managers.AddComponent<BrainMaker>();
        gameManager.cameraManager = managers.AddComponent<CameraManager>();
        gameManager.prefabManager = managers.AddComponent<PrefabManager>();
        gameManager.prefabManager.tiles = new[] { prefabs["Grass"], prefabs["Sand"] };
        gameManager.prefabManager.entities = new[] { prefabs["Bot"] };
        gameManager.boardManager = managers.AddComponent<BoardManager>();
        gameManager.debugManager = managers.AddComponent<DebugManager>();

        new GameObject("Main Camera").AddComponent<Camera>();

        GameObject canvas = new GameObject("Canvas");
        MenuManager menuManager = canvas.AddComponent<MenuManager>();
        gameManager.menuManager = menuManager;
        // Each public field declared on MenuManager itself becomes one child of the canvas, named
        // after the field and holding a component of the field's type; inherited fields are left
        // alone.
        foreach (FieldInfo field in typeof(MenuManager).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            GameObject panelObject = Child(canvas, field.Name);
            panelObject.SetActive(false);
            ((RectTransform)panelObject.transform).rect = boardRect;
            Component panel = panelObject.AddComponent(field.FieldType);
            // The panel is filled before it is stored, so menuManager never holds a panel whose UI
            // fields are still empty.
            Fill(panel);
            field.SetValue(menuManager, panel);
        }
        return gameManager;
    }

    static GameObject Prefab(string name, params Type[] components)
    {
        // A repeated name replaces the table entry, while the earlier object stays under the
        // holder.
        GameObject prefab = Child(prefabHolder, name);
        foreach (Type type in components)
        {
            Fill(prefab.AddComponent(type));
        }
        prefabs[name] = prefab;
        return prefab;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>
    /// Fills a component's empty UI fields with child objects named after the field, as the scene
    /// file would; prefab fields get the prefab their component lists.
    /// </summary>
    public static void Fill(Component component)
    {
        GameObject owner = component.gameObject;
        foreach (FieldInfo field in component.GetType().GetFields())
        {
            // Fields declared by Unity's own types are skipped, as are fields that already hold a
            // value. A value-type field is never null, so only reference fields can be filled.
            if (field.DeclaringType.Assembly == typeof(GameObject).Assembly || field.GetValue(component) != null)
            {
                continue;
            }
            Type type = field.FieldType;
            string name = field.Name;
            object value = null;
            if (type == typeof(Button))
            {
                GameObject buttonObject = Child(owner, name);
                value = buttonObject.AddComponent<Button>();
                // The button's child Text reads the field name, so the host can click it by that
                // text as well as by the object's name.
                Child(buttonObject, "Text").AddComponent<Text>().text = name;
            }
            else if (type == typeof(Text) && !(component is SpeciesStatsPanel))
            {
                // Reached for every component except SpeciesStatsPanel, whose Text fields stay
                // null.
                value = Child(owner, name).AddComponent<Text>();
            }
            else if (type == typeof(InputField) || type == typeof(Toggle) || type == typeof(Image))
            {
                value = Child(owner, name).AddComponent(type);
            }
            else if (type == typeof(Transform))
            {
                value = Child(owner, name).transform;
            }
            else if ((type == typeof(BotListScrollView) || type == typeof(SpeciesListSelectScrollView)) && component.GetType().Name.EndsWith("Panel"))
            {
                // A scroll view is built only inside a component whose type name ends in Panel. It
                // is then filled in turn, so its own button prefab and lists are set too.
                value = Child(owner, name).AddComponent(type);
                Fill((Component)value);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                // A List field gets a new empty list of its element type.
                value = Activator.CreateInstance(type);
            }
            else if (type == typeof(GameObject))
            {
                value = GameObjectField(component, name);
            }
            // A field of any type not handled above is set to null, which it already held.
            field.SetValue(component, value);
        }
    }

    /// <summary>
    /// The same field name maps to different prefabs depending on its owner. buttonPrefab gives
    /// BotSingleButton on a bot list, SpeciesObjectSingleButton on a species list, the select
    /// button on the level builder sidebar, and RoomButton anywhere else.
    /// </summary>
    static GameObject GameObjectField(Component component, string name)
    {
        switch (name)
        {
            case "buttonPrefab":
                if (component is BotListScrollView) return prefabs["BotSingleButton"];
                if (component is SpeciesListSelectScrollView) return prefabs["SpeciesObjectSingleButton"];
                if (component is LevelBuilderSidebarPanel) return prefabs["LevelBuilderGameObjectSelectButton"];
                return prefabs["RoomButton"];
            case "neuronDisplayPrefab": return prefabs["NeuronDisplayPrefab"];
            case "neuronDepPrefab": return prefabs["NeuronDep"];
            case "statsTextPrefab": return prefabs["StatsText"];
            case "tileMultiSelectScrollViewTogglePrefab": return prefabs["Toggle"];
            case "neuronDisplayBoard":
            case "statDisplayBoard":
                // Boards are fresh children sized to boardRect, not prefabs.
                GameObject board = Child(component.gameObject, name);
                ((RectTransform)board.transform).rect = boardRect;
                return board;
            case "speciesObjectListSelect":
                GameObject list = Child(component.gameObject, name);
                // The list object is returned rather than its scroll view component, because the
                // field holds a GameObject.
                Fill(list.AddComponent<SpeciesListSelectScrollView>());
                return list;
        }
        // Any other GameObject field stays null.
        return null;
    }
}
