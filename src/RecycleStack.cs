using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of inactive copies of one prefab. Copies keep the prefab's name, so callers can find the
/// pool an object came from by its name.
/// </summary>
public class RecycleStack
{
    private Stack<GameObject> recycled = new Stack<GameObject>();

    /// <summary>
    /// Reuses a recycled copy when there is one, otherwise instantiates the prefab.
    /// </summary>
    public GameObject RetrieveOrCreate(GameObject _prefab, bool _active)
    {
        GameObject obj = null;

        // Copies destroyed along with a parent since they were recycled are skipped.
        while (obj == null && recycled.Count > 0)
        {
            obj = recycled.Pop();
        }

        if (obj == null)
        {
            obj = Object.Instantiate(_prefab);
            obj.name = _prefab.name;
        }

        obj.SetActive(_active);

        return obj;
    }

    /// <summary>
    /// Deactivates the object and keeps it for reuse. An object already in the pool is not added
    /// twice.
    /// </summary>
    public void Recycle(GameObject _obj)
    {
        _obj.SetActive(false);

        if (!recycled.Contains(_obj))
        {
            recycled.Push(_obj);
        }
    }
}
