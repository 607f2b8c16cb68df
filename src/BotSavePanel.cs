/*
 * Shows a name field prefilled with the bot's id. Save turns the bot into data, replaces its id
 * with the typed name and saves it. Close only hides the panel. Show must run before Save, because
 * botController starts as null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BotSavePanel : MonoBehaviour
{
    public InputField botNameInputField;
    public BotController botController = null;

    public Button closeButton;
    public Button saveButton;

    // Start is called before the first frame update
    void Start()
    {
        saveButton.onClick.AddListener(SaveButtonClickEvent);
        closeButton.onClick.AddListener(CloseButtonClickEvent);
    }
    
    public void Show(BotController _botController){
        botController = _botController;
        gameObject.SetActive(true);
        botNameInputField.text = botController.id;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void SaveButtonClickEvent(){
        BotControllerData botControllerData = botController.ToData();
        // The typed name goes only into the data object. botController.id itself is not changed
        // here.
        botControllerData.id = botNameInputField.text;
        botControllerData.Save();
    }

    void CloseButtonClickEvent(){
        gameObject.SetActive(false);
    }
}
