/*
 * Drives the level builder sidebar. Three tool buttons switch a string mode between placing
 * objects, selecting objects and panning the camera, and a save button asks the board manager for
 * the current training room data and saves it. Show rebuilds a list with one button per tile
 * prefab and per entity prefab, each wired back to this panel through Setup, and then selects the
 * first. SelectGameObject keeps track of one current button and calls Deselct on the previous one,
 * so the list and the current selection share the gameObjectTypeList and
 * levelBuilderGameObjectSelectButton fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class LevelBuilderSidebarPanel : MonoBehaviour
{

    /// <summary>
    /// String constants for the three tool modes; SetMode accepts only these values and throws on
    /// any other.
    /// </summary>
    public class LevelBuilderMode
    {
        public const string PLACE_OBJECT = "PLACE_OBJECT";
        public const string SELECT_OBJECT = "SELECT_OBJECT";
        public const string MOVE_CAMERA = "MOVE_CAMERA";
    }

    public Button placeObjectsButton;
    public Button moveCameraButton;
    public Button selectObjectsButton;

    public Button levelBuilderSaveButton;

    public GameObject buttonPrefab;
    public Transform contentPanel;

    public List<LevelBuilderGameObjectSelectButton> gameObjectTypeList;
    public LevelBuilderGameObjectSelectButton levelBuilderGameObjectSelectButton;

    /// <summary>
    /// Current tool mode, written by SetMode only after the tool buttons have been recoloured.
    /// </summary>
    public string mode = LevelBuilderMode.PLACE_OBJECT;

    public Vector3 lastMouseVector;
    public bool mouseButton1Down;

    /// <summary>
    /// A ColorBlock made with new starts with every field zero, colorMultiplier included, so Start
    /// fills in the colours and sets the multiplier to 1; with a multiplier of zero every tint
    /// would be scaled to zero.
    /// </summary>
    public ColorBlock selectedColorBlock = new ColorBlock();
    public ColorBlock unselectedColorBlock = new ColorBlock();

    // Use this for initialization
    void Start() {
        levelBuilderSaveButton.onClick.AddListener(SaveButtonClickEvent);

        selectedColorBlock.normalColor = Color.blue;
        selectedColorBlock.highlightedColor = Color.blue;
        selectedColorBlock.pressedColor = Color.blue;
        selectedColorBlock.colorMultiplier = 1.0f;

        unselectedColorBlock.normalColor = Color.gray;
        unselectedColorBlock.highlightedColor = Color.gray;
        // Pressed stays blue, so an unselected button flashes the selected colour while it is held
        // down.
        unselectedColorBlock.pressedColor = Color.blue;
        unselectedColorBlock.colorMultiplier = 1.0f;

        placeObjectsButton.onClick.AddListener(PlaceObjectsButtonClickEvent);
        moveCameraButton.onClick.AddListener(MoveCameraButtonClickEvent);
        selectObjectsButton.onClick.AddListener(SelectObjectsButtonClickEvent);

        SetMode(LevelBuilderMode.PLACE_OBJECT);
        levelBuilderSaveButton.onClick.AddListener(SaveButtonClickEvent);
    }

    void PlaceObjectsButtonClickEvent() { SetMode(LevelBuilderMode.PLACE_OBJECT); }
    void MoveCameraButtonClickEvent() { SetMode(LevelBuilderMode.MOVE_CAMERA); }
    void SelectObjectsButtonClickEvent() { SetMode(LevelBuilderMode.SELECT_OBJECT); }

    /// <summary>
    /// Greys all three tool buttons first and then colours only the chosen one, so exactly one
    /// shows as selected. Camera panning is switched on only in MOVE_CAMERA mode. An unknown value
    /// throws after the greying but before mode is stored, so mode keeps its previous value.
    /// </summary>
    void SetMode(string _mode)
    {
        selectObjectsButton.colors = unselectedColorBlock;
        placeObjectsButton.colors = unselectedColorBlock;
        moveCameraButton.colors = unselectedColorBlock;
        switch(_mode)
        {
            case LevelBuilderMode.MOVE_CAMERA:
                moveCameraButton.colors = selectedColorBlock;
                GameManager.instance.cameraManager.paningEnabled = true;
                break;
            case LevelBuilderMode.PLACE_OBJECT:
                placeObjectsButton.colors = selectedColorBlock;
                GameManager.instance.cameraManager.paningEnabled = false;
                break;
            case LevelBuilderMode.SELECT_OBJECT:
                selectObjectsButton.colors = selectedColorBlock;
                GameManager.instance.cameraManager.paningEnabled = false;
                break;
            default:
                throw new Exception("Invalid LevelBuilderMode: " + _mode );
        }

        this.mode = _mode;
    }

    public void Show()
    {
        // Needs at least one tile or entity prefab: with both prefab lists empty,
        // gameObjectTypeList[0] throws. Tiles are added before entities, so the first tile is
        // selected whenever any tiles exist.
        Clear();
      
        // Add tiles.
        foreach (GameObject tilePrefab in GameManager.instance.prefabManager.tiles)
        {
            AddGameObject(tilePrefab, "tile");
        }

        // Add entities
        foreach (GameObject entityPrefab in GameManager.instance.prefabManager.entities)
        {
            AddGameObject(entityPrefab, "entity");
        }

        SelectGameObject(gameObjectTypeList[0]);
    }

    public void Clear()
    {
        // Destroys every remaining button; null entries are skipped here and are dropped from the
        // list by the Clear call below.
        foreach (LevelBuilderGameObjectSelectButton selectButton in gameObjectTypeList)
        {
            if(selectButton != null)
            {
                selectButton.gameObject.SetActive(false);
                Destroy(selectButton.gameObject);
                Destroy(selectButton);
            }
        }
        gameObjectTypeList.Clear();
    }

    public void AddGameObject(GameObject gameObjectPrefab, string gameObjectType) {
        GameObject go = Instantiate(buttonPrefab);
        go.transform.SetParent(null);
        go.SetActive(true);
        // The clone is activated and then parented with worldPositionStays false, so it keeps the
        // prefab's local layout values under the content panel instead of being shifted to
        // preserve its world position.
        go.transform.SetParent(contentPanel, false);
        LevelBuilderGameObjectSelectButton levelBuilderGameObjectSelectButton = go.GetComponent<LevelBuilderGameObjectSelectButton>();
        // Passing this panel lets the button report back to it, for example through
        // SelectGameObject.
        levelBuilderGameObjectSelectButton.Setup(gameObjectPrefab, this, gameObjectType);
        this.gameObjectTypeList.Add(levelBuilderGameObjectSelectButton);
    }

    public void SelectGameObject(LevelBuilderGameObjectSelectButton _levelBuilderGameObjectSelectButton)
    {
        // Only the previous button is told to deselect; the new one is just stored.
        if(this.levelBuilderGameObjectSelectButton != null)
        {
            this.levelBuilderGameObjectSelectButton.Deselct();
        }
        this.levelBuilderGameObjectSelectButton = _levelBuilderGameObjectSelectButton;

    }

    public void SaveButtonClickEvent()
    {
        // Captures the board's current state as training room data, which then saves itself.
        var trainingRoomData = GameManager.instance.boardManager.SaveTrainingRoom();
        trainingRoomData.Save();
    }

}
