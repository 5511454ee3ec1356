// Stand-in for the Unity engine: the UI event system's base behaviour and pointer data. Renders nothing.
namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public partial class PointerEventData
    {
        public Vector2 position { get; set; }
    }
}
