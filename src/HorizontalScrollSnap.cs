using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the children of its content out in a horizontal row, one item spacing apart, and snaps the
/// content so the selected item sits in the centre. Every snap reports the selected index through
/// OnValueChange.
/// </summary>
public class HorizontalScrollSnap : MonoBehaviour
{
    #region Inspector Variables
    [Header("Content")]
    [SerializeField]
    private Transform content   = null;

    [Header("Layout")]
    [SerializeField]
    private float itemSpacing   = 600f;
    [SerializeField]
    private float snapSpeed     = 10f;
    #endregion

    #region Public Variables
    public event Action<int> OnValueChange;
    #endregion

    #region Private Variables
    private List<Transform> items   = new List<Transform>();
    private int currentIndex        = 0;
    private Vector3 targetPosition  = Vector3.zero;
    #endregion

    #region Unity Events
    private void Update()
    {
        // Eases the content towards the snapped item, in unscaled time so the store moves while
        // the game is paused.
        content.localPosition = Vector3.Lerp(content.localPosition, targetPosition, Mathf.Clamp01(snapSpeed * Time.unscaledDeltaTime));
    }
    #endregion

    #region Methods
    // Rebuilds the item list from the content's children and lays them out again; callers run it
    // after adding or removing items.
    public void RefreshItemList()
    {
        items.Clear();
        for (int i = 0; i < content.childCount; i++)
        {
            Transform _item = content.GetChild(i);
            _item.localPosition = new Vector3(i * itemSpacing, 0f, 0f);
            items.Add(_item);
        }
        currentIndex = Mathf.Clamp(currentIndex, 0, Mathf.Max(items.Count - 1, 0));
    }

    public void SetToTargetPos(int _index)
    {
        currentIndex = Mathf.Clamp(_index, 0, Mathf.Max(items.Count - 1, 0));
        targetPosition = new Vector3(-currentIndex * itemSpacing, content.localPosition.y, content.localPosition.z);

        if (OnValueChange != null)
        {
            OnValueChange(currentIndex);
        }
    }

    public int GetCurrentIndex()
    {
        return currentIndex;
    }
    #endregion
}
