/*
 * Swaps the particle renderer's texture between the cn variant, for either Chinese language, and
 * the en variant for all others. It does this on each enable and whenever another script calls
 * UpdateLoc through the static Instance.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class Tap_Loc : MonoBehaviour
{
    public Texture2D    en, cn;

    public static Tap_Loc       Instance;

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        UpdateLoc();
    }

	void Start ()
    {
		
	}

    void Update ()
    {
		
	}

    public void UpdateLoc()
    {
        if (LocManager.instance.currentLanguage == LocManager.Languages.Chinese_Simplified || LocManager.instance.currentLanguage == LocManager.Languages.Chinese_Traditional)
        {
            GetComponent<Renderer>().material.mainTexture = cn;
        }
        else
        {
            GetComponent<Renderer>().material.mainTexture = en;
        }
    }
}
