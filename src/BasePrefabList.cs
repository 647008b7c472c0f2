using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A list of prefabs kept on an object under Resources, looked up by index and path.
/// </summary>
public class BasePrefabList<T> : MonoBehaviour where T : Component
{
    public List<T> Prefabs = new List<T>();

    /// <summary>
    /// Null when nothing is registered at the path or the index is past its end.
    /// </summary>
    public static T GetPrefab(int index, string path)
    {
        BasePrefabList<T> list = LoadList(path);
        if (list == null || index >= list.Prefabs.Count)
        {
            return null;
        }
        return list.Prefabs[index];
    }

    //0 when nothing is registered at the path
    public static int GetPrefabListLength(string path)
    {
        BasePrefabList<T> list = LoadList(path);
        return list == null ? 0 : list.Prefabs.Count;
    }

    private static BasePrefabList<T> LoadList(string path)
    {
        GameObject obj = Resources.Load(path) as GameObject;
        return obj == null ? null : obj.GetComponent<BasePrefabList<T>>();
    }
}
