// Stand-in for the Unity engine and TextMeshPro: UI components, events, the event system and scene
// loading. The event system does what Unity's does with the mouse: a press goes to the topmost UI
// object under the pointer (or its nearest parent with a handler), a release over the same button
// clicks it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg) { foreach (var l in listeners.ToList()) l(arg); }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Marks a UI object that the pointer can hit.</summary>
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour, IPointerDownHandler
    {
        /// <summary>
        /// Does nothing here. Unity's Selectable takes the selection and shows its pressed state on
        /// a press.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData) { }
        internal virtual void Click() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        internal override void Click() => onClick.Invoke();
        // A clone gets events of its own.
        internal override Component Copy()
        {
            var b = (Button)base.Copy();
            b.onClick = new ButtonClickedEvent();
            return b;
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
        internal override void Click() => isOn = !isOn;
        internal override Component Copy()
        {
            var t = (Toggle)base.Copy();
            t.onValueChanged = new ToggleEvent();
            return t;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem
    {
        /// <summary>
        /// Always set in this stub. In Unity, EventSystem.current is null until an EventSystem
        /// component exists.
        /// </summary>
        public static EventSystem current = new EventSystem();
        GameObject pressed;

        /// <summary>The active UI objects with an Image under the pointer, topmost (drawn last) first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject go in Engine.Objects().Reverse())
                if (go.activeInHierarchy && go.GetComponent<UI.Image>() != null && go.transform is RectTransform r && r.Contains(eventData.position))
                    raycastResults.Add(new RaycastResult { gameObject = go });
        }

        static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go?.transform; t != null; t = t.parent)
                if (t.gameObject.components.OfType<T>().Any(c => !(c is Behaviour b) || b.enabled)) return t.gameObject;
            return null;
        }

        internal void Process()
        {
            bool down = Input.GetMouseButtonDown(0), up = Input.GetMouseButtonUp(0);
            if (!down && !up) return;
            var hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, hits);
            GameObject top = hits.Count > 0 ? hits[0].gameObject : null;
            if (down)
            {
                pressed = Handler<IPointerDownHandler>(top);
                var data = new PointerEventData(this) { position = Input.mousePosition };
                foreach (var h in pressed?.components.OfType<IPointerDownHandler>().ToList() ?? new List<IPointerDownHandler>())
                    Engine.Guard(() => h.OnPointerDown(data));
            }
            if (up)
            {
                GameObject clicked = Handler<UI.Selectable>(top);
                if (clicked != null && clicked == pressed) Engine.Guard(clicked.GetComponent<UI.Selectable>().Click);
                pressed = null;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame; Single destroys the loaded scenes first.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            Engine.LoadScene(sceneName, mode == LoadSceneMode.Additive);

        /// <summary>Destroys the scene's objects now; false when it was not loaded.</summary>
        [Obsolete("Use SceneManager.UnloadSceneAsync. This function is not safe to use during triggers and under other circumstances. See Scripting reference for more details.")]
        public static bool UnloadScene(string sceneName) => Engine.UnloadScene(sceneName);
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : UnityEngine.MonoBehaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        public List<OptionData> options = new List<OptionData>();
        /// <summary>
        /// A plain field, so setting it neither refreshes the caption nor raises onValueChanged,
        /// both of which TextMeshPro's TMP_Dropdown.value setter does.
        /// </summary>
        public int value;
        public void ClearOptions() { options.Clear(); value = 0; }
        public void AddOptions(List<OptionData> list) => options.AddRange(list);
    }
}
