/*
 * Keeps one row per bot under a content panel, each created from a prefab. Every Setup call
 * destroys the previous rows and builds new ones from the given list. Each row sends its clicks
 * back through onSelectBotController, which the owning panel listens to. Setup also stores the
 * optional button-data interface given with the list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class BotListScrollView : MonoBehaviour
{
    public GameObject buttonPrefab;
    public Transform contentPanel;
    public IBotControllerSingleButtonData botControllerSingleButtonData;
    /// <summary>
    /// Holds every row created by AddGameObject. Rows that destroy themselves when their bot dies
    /// stay in this list until the next Setup.
    /// </summary>
    public List<BotSingleButton> botControllerSingleButtons = new List<BotSingleButton>();

    public BotControllerSelectEvent onSelectBotController = new BotControllerSelectEvent();

    // Start is called before the first frame update
    void Start()
    {

    }

    public void Setup(List<BotController> botControllers)
    {
        Setup(botControllers, null);
    }

    public void Setup(List<BotController> botControllers, IBotControllerSingleButtonData _botControllerSingleButtonData)
    {
        foreach (BotSingleButton button in botControllerSingleButtons)
        {
            // Rows destroyed elsewhere compare equal to null through Unity's object equality, so
            // they are skipped and not destroyed twice.
            if (button != null)
            {
                button.gameObject.SetActive(false);
                Destroy(button.gameObject);
            }
        }

        botControllerSingleButtons.Clear();

        botControllerSingleButtonData = _botControllerSingleButtonData;

        foreach (BotController bot in botControllers)
        {
            AddGameObject(bot);
        }
    }

    public void AddGameObject(BotController botController)
    {
        //instantiate GameObject
        GameObject gameObject = Instantiate(buttonPrefab);

        // The row is unparented and activated first. It is then parented to the content panel with
        // worldPositionStays false, so it keeps the prefab's local layout values.
        gameObject.transform.SetParent(null);
        gameObject.SetActive(true);

        gameObject.transform.SetParent(contentPanel, false);

        BotSingleButton botSingleButton = gameObject.GetComponent<BotSingleButton>();

        botSingleButton.Setup(botController, this);

        //keep reference to the button
        botControllerSingleButtons.Add(botSingleButton);      
    }

    /// <summary>
    /// Like Setup, this hides the button's GameObject and destroys it.
    /// </summary>
    public void RemoveGameObject(BotSingleButton botSingleButton)
    {
        botSingleButton.gameObject.SetActive(false);
        // Removing the row from the list here means a later Setup will not touch an object that is
        // already destroyed.
        botControllerSingleButtons.Remove(botSingleButton);
        Destroy(botSingleButton.gameObject);
    }

    public interface IBotControllerSingleButtonData
    {
        string GetSecondaryButtonText(BotController botController);
        string GetPrimaryButtonText(BotController botController);
    }

    //Event
    public class BotControllerSelectEvent : UnityEvent<BotController, BotSingleButton> { }

}
