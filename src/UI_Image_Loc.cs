using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Swaps an Image's sprite by language: English uses ImageEn and every other language ImageZh.
/// </summary>
public class UI_Image_Loc : MonoBehaviour
{
    public Image imageToSwitch;
    public Sprite ImageEn;
    public Sprite ImageZh;

    // Start is called before the first frame update
    void Start()
    {
        // Runs only on Start; after a language change UpdateImage must be called again.
        UpdateImage();
    }

    //change image
    public void UpdateImage()
    {
        if(LocManager.instance.currentLanguage == LocManager.Languages.English)
        {
            imageToSwitch.overrideSprite = ImageEn;
        }
        else
        {
            imageToSwitch.overrideSprite = ImageZh;
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
