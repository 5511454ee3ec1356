/*
 * Polls a label each frame and lets the button be clicked only while the label's text is
 * non-empty, also setting the animator's Inactive flag; the button is changed only when validity
 * flips.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnableButtonIfTextIsValid : MonoBehaviour
{
    [SerializeField]
    private Text textLabel;

    [SerializeField]
    private Button button;

    private bool isActive;

    private void OnEnable()
    {
        isActive = true;
    }

    private void Update()
    {
        bool valid = !string.IsNullOrEmpty(textLabel.text);
        if (valid != isActive)
        {
            button.interactable = valid;
            Animator anim = button.GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetBool("Inactive", !valid);
            }
            isActive = valid;
        }
    }
}
