using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Put on a screen's back or close button: the Android back key presses the most recently shown one,
/// so one press closes one layer. ActiveBackButtons tells the menu whether any is showing.
/// </summary>
public class AndroidBack : MonoBehaviour
{
    private static List<AndroidBack> activeButtons = new List<AndroidBack>();

    public static int ActiveBackButtons
    {
        get { return activeButtons.Count; }
    }

    [SerializeField] private Button backButton;

    private int shownFrame;

    private void OnEnable()
    {
        activeButtons.Add(this);
        // The press that showed this button is not one for it
        shownFrame = Time.frameCount;
    }

    private void OnDisable()
    {
        activeButtons.Remove(this);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && Time.frameCount != shownFrame && activeButtons[activeButtons.Count - 1] == this)
        {
            backButton.onClick.Invoke();
        }
    }
}
