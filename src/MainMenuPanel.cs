/*
 * Wires the main menu's two buttons; the training rooms button hides this panel and has the menu
 * manager show the training room list.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuPanel : MonoBehaviour
{
    public Button ChallengesButton;
    public Button TrainingRoomsButton;


    // Use this for initialization
    void Start()
    {

        ChallengesButton.onClick.AddListener(BtnChallengesClick);
        TrainingRoomsButton.onClick.AddListener(BtnTrainingRoomsClick);
    }

    void BtnChallengesClick()
    {

    }

    void BtnTrainingRoomsClick()
    {
        gameObject.SetActive(false);
        GameManager.instance.menuManager.ShowTrainingRoomList();
    }
}
