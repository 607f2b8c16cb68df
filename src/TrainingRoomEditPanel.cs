/*
 * Panel for the room held in GameManager.instance.trainingRoomData: its name label is refreshed
 * every frame, Run hands over to the menu manager's run view, and Edit loads the room onto the
 * board, switches to a plain GameMode typed LEVEL_BUILDER and shows the editing UI.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chosen room: run it, or open it in the level builder.
/// </summary>
public class TrainingRoomEditPanel : MonoBehaviour
{
    public Text nameText;
    public Button runButton;
    public Button editButton;

    void Start()
    {
        runButton.onClick.AddListener(RunButtonClickEvent);
        editButton.onClick.AddListener(EditButtonClickEvent);
    }

    void Update()
    {
        nameText.text = GameManager.instance.trainingRoomData.name;
    }

    void RunButtonClickEvent()
    {
        GameManager.instance.menuManager.ShowTrainingRoomRun();
    }

    void EditButtonClickEvent()
    {
        GameManager.instance.boardManager.LoadTrainingRoom(GameManager.instance.trainingRoomData);
        GameManager.instance.SetGameMode<GameMode>().type = "LEVEL_BUILDER";
        GameManager.instance.menuManager.ShowTrainingRoomEditUI();
    }
}
