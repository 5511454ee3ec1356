using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shrinks the items of a scroll snap's content by their distance from the centre, so the
/// centred item is shown at full size.
/// </summary>
public class ScrollShrink : MonoBehaviour
{
    #region Inspector Variables
    [Header("Content")]
    [SerializeField]
    private Transform content       = null;

    [Header("Shrink")]
    [SerializeField]
    private float shrinkDistance    = 600f;
    [SerializeField]
    private float minimumScale      = 0.6f;
    #endregion

    #region Private Variables
    private List<Transform> items = new List<Transform>();
    #endregion

    #region Unity Events
    private void LateUpdate()
    {
        for (int i = 0; i < items.Count; i++)
        {
            // Items destroyed by the store stay in the list until the next Initialize.
            if (!items[i])
            {
                continue;
            }
            float _distance = Mathf.Abs(content.localPosition.x + items[i].localPosition.x);
            float _scale = Mathf.Lerp(1f, minimumScale, Mathf.Clamp01(_distance / shrinkDistance));
            items[i].localScale = Vector3.one * _scale;
        }
    }
    #endregion

    #region Methods
    // Picks up the content's current children; run after the items change.
    public void Initialize()
    {
        items.Clear();
        for (int i = 0; i < content.childCount; i++)
        {
            items.Add(content.GetChild(i));
        }
        LateUpdate();
    }
    #endregion
}
