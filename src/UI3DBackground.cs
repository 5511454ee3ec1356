using UnityEngine;

/// <summary>
/// The 3D scene shown behind the menus; hidden while a run is played.
/// </summary>
public class UI3DBackground : MonoBehaviour
{
    public static UI3DBackground Instance = null;

    [Header("Background Root")]
    [SerializeField] private GameObject background;

    private void Awake()
    {
        if (Instance == null) Instance = this;
    }

    public void ToggleVisibility(bool _visible)
    {
        background.SetActive(_visible);
    }
}
