/*
 * Keeps the board as tile objects indexed by rounded x then y, one per cell, plus a list of entity
 * objects that may share cells. LoadTrainingRoom clears the board, then places each saved tile and
 * entity through PlaceObject, using prefabs from the game's PrefabManager. SaveTrainingRoom turns
 * the board back into room data. Placed objects keep their prefab's name, so the type saved for
 * each object is the name that loading looks up again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board: tile objects by integer x and y, and the placed entity objects.
/// </summary>
public class BoardManager : MonoBehaviour
{
    /// <summary>
    /// Outer key x, inner key y; a column exists once any tile has been placed in it.
    /// </summary>
    public IDictionary<int, IDictionary<int, GameObject>> tiles = new Dictionary<int, IDictionary<int, GameObject>>();
    public List<GameObject> entities = new List<GameObject>();

    public void LoadTrainingRoom(TrainingRoomData trainingRoomData)
    {
        Clear();
        PrefabManager prefabManager = GameManager.instance.prefabManager;
        foreach (TrainingRoomData.ObjectData tile in trainingRoomData.tiles)
        {
            PlaceObject(prefabManager.GetPrefab("tile", tile.type), "tile", new Vector3(tile.x, tile.y));
        }
        foreach (TrainingRoomData.ObjectData entity in trainingRoomData.entities)
        {
            PlaceObject(prefabManager.GetPrefab("entity", entity.type), "entity", new Vector3(entity.x, entity.y));
        }
    }

    /// <summary>
    /// A "tile" replaces the tile at the position, an "entity" is added there.
    /// </summary>
    public GameObject PlaceObject(GameObject prefab, string type, Vector3 position)
    {
        int x = (int)Mathf.Round(position.x);
        int y = (int)Mathf.Round(position.y);
        // The object goes on the rounded cell, so a position of (2.6, -1.4) becomes (3, -1).
        GameObject obj = Instantiate(prefab, new Vector3(x, y), Quaternion.identity);
        // This keeps the prefab's name instead of Unity's clone suffix, because the name is saved
        // as the object's type.
        obj.name = prefab.name;
        if (type == "tile")
        {
            GameObject old = GetTile(x, y);
            if (old != null)
            {
                // The old tile is destroyed before its entry is overwritten, so a cell never holds
                // two tiles.
                Destroy(old);
            }
            if (!tiles.ContainsKey(x))
            {
                tiles.Add(x, new Dictionary<int, GameObject>());
            }
            tiles[x][y] = obj;
        }
        else
        {
            entities.Add(obj);
        }
        return obj;
    }

    public GameObject GetTile(int x, int y)
    {
        if (!tiles.ContainsKey(x) || !tiles[x].ContainsKey(y))
        {
            return null;
        }
        return tiles[x][y];
    }

    public void Clear()
    {
        foreach (IDictionary<int, GameObject> column in tiles.Values)
        {
            foreach (GameObject tile in column.Values)
            {
                Destroy(tile);
            }
        }
        foreach (GameObject entity in entities)
        {
            Destroy(entity);
        }
        // The collections are emptied after the objects are destroyed, so no reference to a
        // destroyed object remains.
        tiles.Clear();
        entities.Clear();
    }

    /// <summary>
    /// The current room's settings with the board as it now stands.
    /// </summary>
    public TrainingRoomData SaveTrainingRoom()
    {
        TrainingRoomData room = GameManager.instance.trainingRoomData;
        // The JSON round trip copies the current room, so clearing and refilling the copy's lists
        // leaves the game's own room data unchanged.
        TrainingRoomData data = JsonUtility.FromJson<TrainingRoomData>(JsonUtility.ToJson(room));
        data.tiles.Clear();
        data.entities.Clear();
        foreach (IDictionary<int, GameObject> column in tiles.Values)
        {
            foreach (GameObject tile in column.Values)
            {
                data.tiles.Add(ToObjectData(tile));
            }
        }
        foreach (GameObject entity in entities)
        {
            data.entities.Add(ToObjectData(entity));
        }
        return data;
    }

    TrainingRoomData.ObjectData ToObjectData(GameObject obj)
    {
        TrainingRoomData.ObjectData objectData = new TrainingRoomData.ObjectData();
        objectData.type = obj.name;
        objectData.x = (int)Mathf.Round(obj.transform.position.x);
        objectData.y = (int)Mathf.Round(obj.transform.position.y);
        return objectData;
    }
}
