using UnityEngine;

/// <summary>
/// The tile and entity prefabs a board is built from, found by name.
/// </summary>
public class PrefabManager : MonoBehaviour
{
    public GameObject[] tiles = new GameObject[0];
    public GameObject[] entities = new GameObject[0];

    /// <summary>
    /// type is "tile" or "entity"; null when no prefab has the name.
    /// </summary>
    public GameObject GetPrefab(string type, string prefabName)
    {
        foreach (GameObject prefab in type == "tile" ? tiles : entities)
        {
            if (prefab.name == prefabName)
            {
                return prefab;
            }
        }
        return null;
    }
}
