using UnityEngine;
using UnityEngine.UI;

public class TorchStoreItem : MonoBehaviour
{
    [Header("Torch Art Transform")]
    [SerializeField] private Transform artParent    = null;

    [Header("Torch Prefab")]
    [SerializeField] private GameObject torchObject = null;

    public int  storeIndex  = 0;

    /// <summary>
    /// The index picks a name from DataManager.torchStrings, and that name is looked up in
    /// torchData. The index must therefore be in range.
    /// </summary>
    public void InitTorch(int _index)
    {
        storeIndex = _index;

        ///// SPAWN THE TORCH OBJECT CORRETHLY /////
        GameObject currentTorch = Instantiate(torchObject);
        currentTorch.transform.SetParent(artParent, false);
        // Reversing forward turns the model 180 degrees so it faces the store camera.
        currentTorch.transform.forward = -currentTorch.transform.forward;

        ///// PLACE THE RELEVANT PART OF THE TORCH OBJECT WITH THE CORRECT COLOUR /////
        currentTorch.GetComponent<Torch>().SetTorchBeamColour(DataManager.torchData[DataManager.torchStrings[_index]]);

        // Layer 12 is applied to the whole hierarchy so every child of the torch is drawn by the
        // same camera setup.
        IcyUtils.ChangeLayersRecursively(currentTorch, 12);
    }

    public void InitTorch(TorchLoadScriptable _torchData)
    {
        ///// SPAWN THE TORCH OBJECT CORRETHLY /////
        GameObject currentTorch = Instantiate(torchObject);
        currentTorch.transform.SetParent(artParent, false);
        currentTorch.transform.forward = -currentTorch.transform.forward;

        ///// PLACE THE RELEVANT PART OF THE TORCH OBJECT WITH THE CORRECT COLOUR /////
        currentTorch.GetComponent<Torch>().SetTorchBeamColour(_torchData);

        IcyUtils.ChangeLayersRecursively(currentTorch, 12);
    }

}
