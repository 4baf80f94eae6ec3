// Stands in for UnityEngine.EventSystems: pointer handlers, PointerEventData and the input module's dispatch (plus OnMouse* for colliders).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        /// <summary>
        /// The event system passed in is ignored. The data keeps only the position, press position,
        /// drag state and the press and drag targets, whereas Unity's PointerEventData stores its
        /// event system and also carries the button, delta, click count and raycast results.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool dragging { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        internal bool eligibleForClick;
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        // Over an active raycast-target Graphic under a Canvas, as the GraphicRaycaster finds.
        public bool IsPointerOverGameObject() => Pointer.OverUI(Input.mousePosition);
        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (current == this) current = null; }
    }
}

namespace UnityEngine
{
    using UnityEngine.EventSystems;

    // The input module's side: presses, moves and releases from the host go to handlers as the StandaloneInputModule sends them.
    internal static class Pointer
    {
        internal static GameObject target, mouseDown;
        internal static PointerEventData data;

        static List<T> Handlers<T>(GameObject g) => g ? g.comps.OfType<T>().Where(c => c is not Behaviour b || b.isActiveAndEnabled).ToList() : new List<T>();
        static GameObject Handler<T>(GameObject g)
        {
            for (var t = g ? g.transform : null; t is not null; t = t.parentT) if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }
        static void Exec<T>(GameObject g, Action<T> f)
        {
            foreach (var h in Handlers<T>(g))
                try { f(h); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static Vector3 Screen(Vector3 world) => Camera.main ? Camera.main.WorldToScreenPoint(world) : new Vector3(world.x * 100 + 640, world.y * 100 + 360);
        internal static Vector3 World(Vector3 screen) => Camera.main ? Camera.main.ScreenToWorldPoint(screen) : new Vector3((screen.x - 640) / 100, (screen.y - 360) / 100);

        internal static Vector3 Center(GameObject g)
        {
            var col = g.GetComponent<Collider2D>();
            if (col && col.enabled) return col.bounds.center;
            return g.transform is RectTransform rt ? rt.TransformPoint(rt.rect.center) : g.transform.position;
        }

        internal static bool Over(GameObject g, Vector3 screen)
        {
            if (g.transform.lossyScale.x == 0 || g.transform.lossyScale.y == 0) return false; // no area
            var w = World(screen);
            var col = g.GetComponent<Collider2D>();
            if (col && col.enabled) return col.OverlapPoint(w);
            if (g.transform is RectTransform rt) { var l = rt.InverseTransformPoint(new Vector3(w.x, w.y, rt.position.z)); return rt.rect.Contains(l); }
            return true;
        }

        static IEnumerable<Graphic> UIAt(Vector3 screen) =>
            Engine.comps.OfType<Graphic>().Where(gr => gr.isActiveAndEnabled && gr.raycastTarget && gr.GetComponentInParent<Canvas>() && Over(gr.gameObject, screen));
        internal static bool OverUI(Vector3 screen) => UIAt(screen).Any();

        // Drawing order: a later sibling over an earlier one and all its children, a child over its parent; roots in the order made.
        static List<int> Order(Transform t)
        {
            var key = new List<int>();
            for (; t.parentT is not null; t = t.parentT) key.Insert(0, t.parentT.kids.IndexOf(t));
            key.Insert(0, Engine.objects.IndexOf(t.gameObject));
            return key;
        }
        static bool DrawnOver(List<int> x, List<int> y)
        {
            for (int i = 0; i < Math.Min(x.Count, y.Count); i++) if (x[i] != y[i]) return x[i] > y[i];
            return x.Count > y.Count;
        }
        static bool Inside(Transform t, Transform g)
        {
            for (; t is not null; t = t.parentT) if (t == g) return true;
            return false;
        }

        // What a press at a point aimed at g lands on: g, or the last-drawn raycast-target UI graphic drawn over it there.
        internal static GameObject Hit(GameObject g, Vector3 screen)
        {
            var hit = g && Over(g, screen) && !(g.GetComponent<Graphic>() is Graphic gr && !gr.raycastTarget) ? g : null; // the ray passes through a graphic that is no raycast target
            Transform top = null;
            List<int> topOrder = null;
            foreach (var ui in UIAt(screen))
            {
                var order = Order(ui.transform);
                if (top is null || DrawnOver(order, topOrder)) { top = ui.transform; topOrder = order; }
            }
            if (top is not null && (!hit || !Inside(top, hit.transform) && (!hit.GetComponentInParent<Canvas>(false) || DrawnOver(topOrder, Order(hit.transform))))) return top.gameObject;
            return hit;
        }

        internal static void Down(GameObject g)
        {
            var pos = Screen(Center(g));
            Input.mousePosition = pos;
            Input.held = true;
            target = Hit(g, pos);
            data = new PointerEventData(EventSystem.current) { position = pos, pressPosition = pos, eligibleForClick = true };
            var press = Handler<IPointerDownHandler>(target);
            if (press != null) Exec<IPointerDownHandler>(press, h => h.OnPointerDown(data));
            else press = Handler<IPointerClickHandler>(target);
            data.pointerPress = press;
            data.pointerDrag = Handler<IDragHandler>(target);
            // OnMouse messages go to the sprite's collider whatever UI is drawn over it
            var col = g ? g.GetComponent<Collider2D>() : null;
            if (col && col.enabled && g.activeInHierarchy && Over(g, pos)) { mouseDown = g; g.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver); }
        }

        internal static void Move(Vector3 screen)
        {
            Input.mousePosition = screen;
            if (!Input.held || data == null) return;
            data.position = screen;
            if (!data.pointerDrag) return;
            // Here a drag begins on the first move while the pointer is held, however small the
            // move. Unity's StandaloneInputModule waits until the pointer has moved past the event
            // system's drag threshold when the drag target uses one.
            if (!data.dragging)
            {
                Exec<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
                data.dragging = true;
            }
            if (data.pointerPress != data.pointerDrag)
            {
                Exec<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                data.eligibleForClick = false;
                data.pointerPress = null;
            }
            Exec<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
        }

        internal static void Up()
        {
            Input.held = false;
            Input.up = true;
            if (data != null)
            {
                Exec<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                var over = Hit(target, Input.mousePosition);
                if (data.eligibleForClick && data.pointerPress && data.pointerPress == Handler<IPointerClickHandler>(over))
                    Exec<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
                // No OnDrop is sent before OnEndDrag here, unlike Unity's input module, which
                // first sends the drop to the handler under the pointer.
                if (data.pointerDrag && data.dragging) Exec<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
                data.dragging = false;
                data.pointerPress = data.pointerDrag = null;
                data = null;
            }
            if (mouseDown)
            {
                var g = mouseDown;
                mouseDown = null;
                var col = g.GetComponent<Collider2D>();
                if (col && col.Live && col.OverlapPoint(World(Input.mousePosition))) g.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
                g.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            }
            target = null;
        }

        internal static void Reset() { target = mouseDown = null; data = null; }
    }
}
