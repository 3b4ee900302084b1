// Stand-in for the Unity engine (not Unity itself): scenes, events and the UI components the menus use.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T> : UnityEventBase
    {
        readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> call) { listeners.Add(call); }
        public void Invoke(T arg) { foreach (var l in listeners.ToArray()) l(arg); }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// AsyncOperation has no members here, unlike Unity's AsyncOperation, which reports progress
    /// and isDone.
    /// </summary>
    public class AsyncOperation { }

    public static class SceneManager
    {
        /// <summary>At the end of the frame the scene is cleared and the named one is built.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.PendingScene = sceneName;
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        internal PointerEventData() { }
    }

    public class EventTrigger : MonoBehaviour
    {
        /// <summary>
        /// Both handlers are empty here, while Unity's EventTrigger runs the callbacks in its
        /// triggers list for the matching event type.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        [SerializeField] private string content = "";
        public string text { get { return content; } set { content = value ?? ""; } }
    }

    public class Image : Behaviour { }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        [SerializeField] private ButtonClickedEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return clicked; } }
    }

    public class InputField : Behaviour
    {
        public class SubmitEvent : Events.UnityEvent<string> { }
        [SerializeField] private string content = "";
        [SerializeField] private SubmitEvent endEdit = new SubmitEvent();
        public string text { get { return content; } set { content = value ?? ""; } }
        public SubmitEvent onEndEdit { get { return endEdit; } }
    }
}
