// Stand-in for the Unity engine's UnityEngine.EventSystems: UIBehaviour (base of the UI
// components), the drag handler interfaces UIChatHead implements and PointerEventData.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position;
    }
}
