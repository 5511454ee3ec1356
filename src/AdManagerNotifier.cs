/*
 * Forwards its one method to the AdManager singleton's same-named method.
 */
using UnityEngine;

public class AdManagerNotifier : MonoBehaviour
{
    public AdManagerNotifier()
    {
    }

    public void ShowHeyZap()
    {
        AdManager.instance.ShowHeyzap();

    }
}
