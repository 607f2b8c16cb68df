using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of GameObjects that are hidden instead of destroyed and handed out again.
/// </summary>
public class ObjectPoolCollection
{
    public List<GameObject> objects = new List<GameObject>();

    public GameObject GetInActive()
    {
        foreach (GameObject obj in objects)
        {
            if (!obj.activeSelf)
            {
                return obj;
            }
        }
        return null;
    }
}
