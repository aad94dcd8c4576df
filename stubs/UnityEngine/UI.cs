// Stand-in for Unity's engine: the UI classes (UnityEngine.UI), UnityEvent and the pointer events
// (UnityEngine.EventSystems) that a host's click, press and release raise. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public class UnityEvent
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }
        public void Invoke() { foreach (UnityAction a in m_Listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position; }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        /// <summary>
        /// These are empty in this stub, whereas Unity's EventTrigger passes each event on to its
        /// triggers list.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }

    /// <summary>The host's pointer: sends the events to every enabled handler on an active object.</summary>
    public static class Pointer
    {
        static void Send<T>(GameObject go, System.Action<T, PointerEventData> send)
        {
            if (!go.activeInHierarchy) return;
            PointerEventData data = new PointerEventData { position = go.transform.position };
            foreach (T h in go.GetComponents<T>())
                if (!(h is Behaviour) || ((Behaviour)(object)h).enabled) send(h, data);
        }
        public static void Down(GameObject go) { Send<IPointerDownHandler>(go, (h, d) => h.OnPointerDown(d)); }
        public static void Up(GameObject go) { Send<IPointerUpHandler>(go, (h, d) => h.OnPointerUp(d)); }
        public static void Click(GameObject go) { Down(go); Up(go); Send<IPointerClickHandler>(go, (h, d) => h.OnPointerClick(d)); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }
    public class Image : Graphic { }
    public class Canvas : Behaviour { }
    public class CanvasScaler : MonoBehaviour { public Vector2 referenceResolution = new Vector2(800, 600); }

    public class Button : MonoBehaviour, EventSystems.IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// Always invokes here; Unity's Button has an interactable flag and ignores clicks while
        /// inactive or not interactable.
        /// </summary>
        public void OnPointerClick(EventSystems.PointerEventData eventData) { onClick.Invoke(); }
    }
}
