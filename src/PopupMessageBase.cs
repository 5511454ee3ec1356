using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A popup window with a title, a body and a button: fills its texts from the popup's info.
/// </summary>
public class PopupMessageBase : MonoBehaviour
{
    /// <summary>
    /// What to show and what to run: texts as LocIDs (None keeps the window's own), the args fill
    /// {0}, {1}... of the title and body
    /// </summary>
    public class PopupInfo
    {
        public LocIDs                               title;
        public Sprite                               icon;
        public LocIDs                               body;
        public LocIDs                               button;
        public PopupWindowContainer.PopupIDs        id;
        public string[]                             args;
        public Action                               confirm;
        public Action                               cancel;

        public PopupInfo(LocIDs _title, Sprite _icon, LocIDs _body, LocIDs _button, PopupWindowContainer.PopupIDs _id, string[] _args = null, Action _confirm = null, Action _cancel = null)
        {
            title = _title;
            icon = _icon;
            body = _body;
            button = _button;
            id = _id;
            args = _args;
            confirm = _confirm;
            cancel = _cancel;
        }
    }

    [SerializeField] private Text       titleText       = null;
    [SerializeField] private Text       bodyText        = null;
    [SerializeField] private Text       buttonText      = null;
    [SerializeField] private Image      iconImage       = null;

    public void Init(PopupInfo _info)
    {
        if (_info.title != LocIDs.None)
            titleText.text = GetText(_info.title, _info.args);

        if (_info.body != LocIDs.None)
            bodyText.text = GetText(_info.body, _info.args);

        if (_info.button != LocIDs.None)
            buttonText.text = GetText(_info.button, null);

        iconImage.gameObject.SetActive(_info.icon != null);
        iconImage.sprite = _info.icon;
    }

    private string GetText(LocIDs _id, string[] _args)
    {
        string text = LocManager.instance.Get(_id);
        return _args == null ? text : string.Format(text, _args);
    }
}
