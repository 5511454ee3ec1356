using UnityEngine;

public static class IcyUtils
{
    /// <summary>
    /// Puts the object and every child under it on the given layer.
    /// </summary>
    public static void ChangeLayersRecursively(GameObject _obj, int _layer)
    {
        _obj.layer = _layer;

        for (int i = 0; i < _obj.transform.childCount; i++)
        {
            ChangeLayersRecursively(_obj.transform.GetChild(i).gameObject, _layer);
        }
    }

    /// <summary>
    /// Multiplies two vectors component by component.
    /// </summary>
    public static Vector2 ScaleVec(Vector2 _lhs, Vector2 _rhs)
    {
        return new Vector2(_lhs.x * _rhs.x, _lhs.y * _rhs.y);
    }
}
