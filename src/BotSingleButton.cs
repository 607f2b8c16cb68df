/*
 * Shows one bot as a row in the list, with its id and a score that is refreshed every frame.
 * Clicks are passed to the owning scroll view's event. The row destroys itself when the bot's
 * entity fires onDestroy. Setup must run before the first Update, since Update reads bot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BotSingleButton : MonoBehaviour
{
    public BotController bot;
    public Text scoreText;
    public Text nameText;
    public BotListScrollView botListScrollView;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The score text is left as it is while the bot has no fitness controller.
        if(bot.botFitnessController != null){
            scoreText.text = bot.botFitnessController.cumulativeScore.ToString();
        }
    }

    public void Setup(BotController _bot, BotListScrollView _botListScrollView){
        bot = _bot;
        botListScrollView = _botListScrollView;

        nameText.text = bot.id;

        // Unity's bool conversion is false for a null or destroyed entity, so no destroy listener
        // is added in that case.
        if(bot.entity){
            bot.entity.onDestroy.AddListener(BotDestroyedEvent);
        }else{
            Debug.Log("Fail");
        }

        GetComponent<Button>().onClick.AddListener(ClickEvent);
    }

    void ClickEvent(){
        botListScrollView.onSelectBotController.Invoke(bot, this);
    }

    void BotDestroyedEvent(WorldEvent worldEvent){
        gameObject.SetActive(false);
        // The row destroys itself without removing itself from the scroll view's list. Setup there
        // skips such entries because they compare equal to null.
        Destroy(gameObject);
        Destroy(this);
    }
}
