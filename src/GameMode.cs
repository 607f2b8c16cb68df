using UnityEngine;

/// <summary>
/// The rules in force; the level builder uses a plain GameMode of type "LEVEL_BUILDER".
/// </summary>
public class GameMode : MonoBehaviour
{
    public string type;

    public virtual void OnInitBot(BotController botController)
    {
    }
}
