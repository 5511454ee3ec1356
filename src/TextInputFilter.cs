using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clips input to characterLimit and wipes it entirely if any listed word appears in it.
/// </summary>
public class TextInputFilter : MonoBehaviour
{
    [SerializeField]
    private InputField inputText;

    [SerializeField]
    private int characterLimit = 16;

    private string[] profanitiesToFilter;

    private void Awake()
    {
        // Create and populate list of profanities-names. Load this from a resource file.
        TextAsset profanityFile = Resources.Load("profanities") as TextAsset;
        string allProfanities = profanityFile.text;
        // One word a line, with LF or CRLF endings; blank lines are left out.
        string[] profanities = allProfanities.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        profanitiesToFilter = new string[profanities.Length];
        for (int i = 0; i < profanitiesToFilter.Length; i++)
        {
            profanitiesToFilter[i] = profanities[i];
        }
    }

    public void FilterTextNow()
    {
        // Limit the length of the input text to the character limit, this saves a lot of manual cleaning.
        if (inputText.text.Length > characterLimit)
        {
            inputText.text = inputText.text.Substring(0, characterLimit);
        }

        // Check if any of the inputted text matches a word in the profanity list, if it does - make the inputText empty.
        for (int i = 0; i < profanitiesToFilter.Length; i++)
        {
            // Matching lowercases only the input, so list entries must be stored in lowercase to
            // ever match.
            if (inputText.text.ToLower().Contains(profanitiesToFilter[i]))
            {
                inputText.text = string.Empty;
                break;
            }
        }
    }
}
