using UnityEngine;

public class Torch : MonoBehaviour
{
    [Header("Beam Hookup")]
    [SerializeField] private Renderer beamRenderer = null;

    /// <summary>
    /// Tints the beam part of the torch model with the colour of the given torch.
    /// </summary>
    public void SetTorchBeamColour(TorchLoadScriptable _torchData)
    {
        beamRenderer.material.color = _torchData.beamColour;
    }
}
