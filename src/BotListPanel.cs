/*
 * Builds the bot list from the bot manager and passes it to the scroll view, then opens a bot's
 * detail view through the menu manager when its row is clicked. Start registers the click listener
 * once, and each call to Show rebuilds the whole list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class BotListPanel : MonoBehaviour
{
    public BotListScrollView botListScrollView;
    
    // Start is called before the first frame update
    void Start()
    {
        botListScrollView.onSelectBotController.AddListener(OnBotSingleButtonClickEvent);
    }

    public void Show()
    {
        SetupBotList();
    }

    public void SetupBotList(){
        ICollection<string> botIds = GameManager.instance.botManager.BotIds();
        List<BotController> botControllers = new List<BotController>();
        foreach (string botId in botIds)
        {
            BotController botController = GameManager.instance.botManager.GetBot(botId);
            // Only bots with an existing, living entity get a row, so bots without an entity never
            // show up.
            if(botController.entity != null && botController.entity.isAlive()){
                botControllers.Add(botController);
            }
        }

        botListScrollView.Setup(botControllers);
    }

    public void OnBotSingleButtonClickEvent(BotController botController, BotSingleButton botSingleButton)
    {
        GameManager.instance.menuManager.ShowBotDetail(botController);
    }
}
