// Stand-in for the Unity engine: the UI event system's base behaviour. Renders nothing.
namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour { }
}
