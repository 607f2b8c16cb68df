/*
 * Move shifts the transform, then looks up the tile under the rounded position. It reports that
 * tile to the bot's fitness controller or, with no tile, dies at once. Die flags the entity dead,
 * tells onDestroy listeners, then destroys the object.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A bot's body on the board. It dies off the board or at the room's bot life span.
/// </summary>
public class Entity : MonoBehaviour
{
    public class EntityDestroyEvent : UnityEvent<WorldEvent> { }

    public BotController botController;
    public int age = 0;
    public EntityDestroyEvent onDestroy = new EntityDestroyEvent();
    protected bool alive = true;

    public bool isAlive()
    {
        // Unity's overloaded comparison makes a destroyed object equal null, so it reads as dead.
        return alive && this != null;
    }

    public void Move(int dx, int dy)
    {
        Vector3 pos = transform.position + new Vector3(dx, dy);
        transform.position = pos;
        GameObject tile = GameManager.instance.boardManager.GetTile((int)Mathf.Round(pos.x), (int)Mathf.Round(pos.y));
        if (tile == null)
        {
            // Listeners receive a null WorldEvent when no tile lies there.
            Die(null);
            return;
        }
        WorldEvent worldEvent = new WorldEvent(tile);
        botController.botFitnessController.EnterTile(worldEvent);
        // The tile is scored before the life span check, so the final step still counts.
        if (age >= GameManager.instance.trainingRoomData.botLifeSpan)
        {
            Die(worldEvent);
        }
    }

    void Die(WorldEvent worldEvent)
    {
        alive = false;
        onDestroy.Invoke(worldEvent);
        Destroy(gameObject);
    }
}
