using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one popup at a time on the popups panel; the others wait in the queue. Confirm and cancel
/// close the popup, run its callback, then show the next one.
/// </summary>
public class PopupWindowUI : MonoBehaviour
{
    public static PopupWindowUI instance;

    [SerializeField] private PopupWindowContainer   windowContainer     = null;

    public Queue<PopupMessageBase.PopupInfo>        PopupQueue          = new Queue<PopupMessageBase.PopupInfo>();

    private PopupMessageBase.PopupInfo              currentPopup;

    private void Awake()
    {
        instance = this;
    }

    #region Public Methods ----------------------------------------------------------
    public void PopupOrQueue(PopupMessageBase.PopupInfo _info)
    {
        if (currentPopup != null)
        {
            PopupQueue.Enqueue(_info);
            return;
        }

        Popup(_info);
    }

    public void Confirm()
    {
        Action confirm = currentPopup.confirm;
        ClosePopup();
        if (confirm != null)
            confirm();
        ShowNext();
    }

    public void PopupCancelled()
    {
        Action cancel = currentPopup.cancel;
        ClosePopup();
        if (cancel != null)
            cancel();
        ShowNext();
    }

    /// <summary>
    /// Closes the popup without its callbacks
    /// </summary>
    public void Hide()
    {
        ClosePopup();
        ShowNext();
    }
    #endregion -----------------------------------------------------------------------

    #region Private Methods ---------------------------------------------------------
    private void Popup(PopupMessageBase.PopupInfo _info)
    {
        currentPopup = _info;
        PanelManager.Instance.EnableScreen(PanelID.Popups);

        PopupMessageBase message = windowContainer.ShowWindow(_info.id).GetComponent<PopupMessageBase>();
        if (message != null)
            message.Init(_info);
    }

    private void ClosePopup()
    {
        currentPopup = null;
        windowContainer.HideWindows();
        PanelManager.Instance.DisableScreen(PanelID.Popups);
    }

    // A callback may have opened a popup of its own already
    private void ShowNext()
    {
        if (currentPopup == null && PopupQueue.Count > 0)
            Popup(PopupQueue.Dequeue());
    }
    #endregion -----------------------------------------------------------------------
}
