// Stand-in for UnityEngine.EventSystems: pointer clicks delivered to an object's click handlers (EventSystem.Click).
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        // A click on go, as the real event system delivers it: to every active and enabled click handler.
        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            PointerEventData eventData = new PointerEventData(null);
            foreach (IPointerClickHandler handler in go.GetComponents<IPointerClickHandler>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled)
                {
                    continue;
                }
                try
                {
                    handler.OnPointerClick(eventData);
                }
                catch (System.Exception e)
                {
                    // Logged, as the real event system does.
                    Debug.LogException(e);
                }
            }
        }
    }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }
    }
}
