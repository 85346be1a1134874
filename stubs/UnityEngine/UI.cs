// Engine stand-in: the UI components (state only, nothing is drawn) and the event system that
// moves the selection and clicks buttons from the keyboard or a gamepad.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
    }

    public class UnityEvent<T>
    {
        readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> call) { listeners.Add(call); }
        public void Invoke(T arg) { foreach (UnityAction<T> a in listeners.ToList()) a(arg); }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasRenderer : Component
    {
        Color colour = Color.white;
        public void SetAlpha(float value) { colour.a = value; }
        public float GetAlpha() { return colour.a; }
        public void SetColor(Color value) { colour = value; }
        public Color GetColor() { return colour; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return gameObject.UseRectTransform(); } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }
        /// <summary>State only: the fade's end shows at once.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
        /// <summary>
        /// The alpha is set as well even when useAlpha is false, whereas Unity keeps the current
        /// alpha in that case.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { canvasRenderer.SetColor(targetColor); }
    }

    public class Text : Graphic { public string text = ""; public int fontSize = 14; }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public enum NavigationMode { Explicit = 4 }

    public struct Navigation
    {
        public NavigationMode mode;
        public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Navigation starts as Explicit with no neighbours here, so moves go nowhere until
        /// neighbours are set, whereas Unity's default mode is Automatic, which picks neighbours by
        /// position.
        /// </summary>
        public Navigation navigation = new Navigation { mode = NavigationMode.Explicit };
        public Graphic targetGraphic;
        /// <summary>
        /// This falls back to the object's own Graphic here, whereas Unity's image returns only
        /// targetGraphic as an Image.
        /// </summary>
        public Image image { get { return (targetGraphic ?? GetComponent<Graphic>()) as Image; } }
        public Animator animator { get { return GetComponent<Animator>(); } }
        public void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
        public virtual bool IsInteractable() { return interactable; }

        /// <summary>The neighbour set for a move's direction.</summary>
        internal Selectable FindNeighbour(Vector2 move)
        {
            if (Math.Abs(move.x) > Math.Abs(move.y)) return move.x > 0 ? navigation.selectOnRight : navigation.selectOnLeft;
            return move.y > 0 ? navigation.selectOnUp : navigation.selectOnDown;
        }
        internal virtual void OnSubmit() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        internal override void OnSubmit() { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool on;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
        internal override void OnSubmit() { if (IsActive() && IsInteractable()) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        public float minValue = 0, maxValue = 1;
        public RectTransform fillRect;
        [SerializeField] float current;
        public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float current;
        public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
    }

    public class GraphicRaycaster : UIBehaviour { }
    public class CanvasScaler : UIBehaviour { }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.UI;

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;
        GameObject selected;
        bool moduleActive;
        public GameObject firstSelectedGameObject;
        public bool sendNavigationEvents = true;
        public GameObject currentSelectedGameObject { get { return selected == null ? null : selected; } }

        public void SetSelectedGameObject(GameObject go) { selected = go; }

        void OnEnable() { current = this; }

        /// <summary>Runs the input module each frame; a module starting up selects the first selected object.</summary>
        void Update()
        {
            BaseInputModule module = GetComponents<BaseInputModule>().FirstOrDefault(m => m.isActiveAndEnabled);
            if (module == null) return;
            if (!moduleActive && currentSelectedGameObject == null) SetSelectedGameObject(firstSelectedGameObject);
            moduleActive = true;
            module.Process();
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }
        public abstract void Process();
    }

    /// <summary>Moves on the Horizontal and Vertical axes (when they leave 0) and submits on Submit.</summary>
    public class StandaloneInputModule : BaseInputModule
    {
        public string horizontalAxis = "Horizontal", verticalAxis = "Vertical", submitButton = "Submit";
        Vector2 lastMove;

        public override void Process()
        {
            bool used = SendUpdateEventToSelectedObject();
            if (!eventSystem.sendNavigationEvents) return;
            if (!used) used |= SendMoveEventToSelectedObject();
            if (!used) SendSubmitEventToSelectedObject();
        }

        /// <summary>
        /// No update event reaches the selected object here, so this never stops the move and
        /// submit steps, whereas Unity sends it and skips them when a handler uses the event.
        /// </summary>
        protected bool SendUpdateEventToSelectedObject() { return false; }

        protected bool SendMoveEventToSelectedObject()
        {
            Vector2 move = new Vector2(Input.GetAxisRaw(horizontalAxis), Input.GetAxisRaw(verticalAxis));
            // A held direction moves only once until the axes return to 0 or a new axis press
            // comes, whereas Unity repeats a held move after a delay.
            bool fresh = move != Vector2.zero && (lastMove == Vector2.zero || Input.GetButtonDown(horizontalAxis) || Input.GetButtonDown(verticalAxis));
            lastMove = move;
            GameObject selected = eventSystem.currentSelectedGameObject;
            if (!fresh || selected == null) return false;
            Selectable next = selected.GetComponent<Selectable>()?.FindNeighbour(move);
            if (next != null && next.IsActive()) eventSystem.SetSelectedGameObject(next.gameObject);
            return true;
        }

        protected bool SendSubmitEventToSelectedObject()
        {
            GameObject selected = eventSystem.currentSelectedGameObject;
            if (selected == null || !Input.GetButtonDown(submitButton)) return false;
            selected.GetComponent<Selectable>()?.OnSubmit();
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// This class is empty here, so Unity's scene loading and scene queries are absent.
    /// </summary>
    public static class SceneManager { }
}
