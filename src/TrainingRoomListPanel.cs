using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the saved training rooms as buttons, with a button that makes a new room.
/// </summary>
public class TrainingRoomListPanel : MonoBehaviour
{
    public Button newButton;
    public GameObject buttonPrefab;
    public Transform contentPanel;
    public string newTrainingRoomName = "New Training Room";
    public int newTrainingRoomSize = 8;
    protected List<GameObject> roomButtons = new List<GameObject>();

    void Start()
    {
        newButton.onClick.AddListener(NewButtonClickEvent);
    }

    public void Show()
    {
        foreach (GameObject roomButton in roomButtons)
        {
            Destroy(roomButton);
        }
        roomButtons.Clear();

        foreach (TrainingRoomData trainingRoomData in TrainingRoomData.LoadAll())
        {
            GameObject obj = Instantiate(buttonPrefab);
            obj.name = trainingRoomData.name;
            // Named while the copy is still active at the root, where GetComponentInChildren finds the label.
            obj.GetComponentInChildren<Text>().text = trainingRoomData.name;
            obj.transform.SetParent(contentPanel, false);
            obj.GetComponent<Button>().onClick.AddListener(() => GameManager.instance.menuManager.ShowTrainingRoomEdit(trainingRoomData));
            roomButtons.Add(obj);
        }
    }

    /// <summary>
    /// A square board of the first tile prefab with one Bot entity in its middle.
    /// </summary>
    void NewButtonClickEvent()
    {
        TrainingRoomData trainingRoomData = new TrainingRoomData();
        trainingRoomData.name = newTrainingRoomName;
        string tileType = GameManager.instance.prefabManager.tiles[0].name;
        for (int x = 0; x < newTrainingRoomSize; x++)
        {
            for (int y = 0; y < newTrainingRoomSize; y++)
            {
                trainingRoomData.tiles.Add(new TrainingRoomData.ObjectData { type = tileType, x = x, y = y });
            }
        }
        trainingRoomData.entities.Add(new TrainingRoomData.ObjectData { type = "Bot", x = newTrainingRoomSize / 2, y = newTrainingRoomSize / 2 });
        GameManager.instance.menuManager.ShowTrainingRoomEdit(trainingRoomData);
    }
}
