// Stand-in for Unity's UI and 2D components: nothing is drawn; the console player reads their state.
using UnityEngine.Events;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>Plays no picture.</summary>
    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material = new Material();
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        /// <summary>
        /// Does nothing in this stub; Unity resizes the RectTransform to the sprite's size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// This stub returns the Image on the same object and ignores the setter; in Unity, image
        /// reads and sets targetGraphic.
        /// </summary>
        public Image image { get { return GetComponent<Image>(); } set { } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly System.Collections.Generic.List<UnityAction> calls = new System.Collections.Generic.List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                try { call(); }
                catch (System.Exception e) { Runtime.Error(e); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class PointerEventData
    {
        public enum InputButton { Left, Right }
        public InputButton button;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        private static EventSystem instance;

        /// <summary>Whether the pointer is over a UI object, set by the console player.</summary>
        public static bool pointerOverUI;

        public static EventSystem current
        {
            get
            {
                if (!instance) instance = new GameObject("EventSystem").AddComponent<EventSystem>();
                return instance;
            }
        }

        /// <summary>
        /// This stub returns a flag set from outside rather than raycasting the pointer as Unity
        /// does.
        /// </summary>
        public bool IsPointerOverGameObject() { return pointerOverUI; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame the old scene's objects go and the named scene is built.</summary>
        public static void LoadScene(string sceneName) { Runtime.LoadScene(sceneName); }
    }
}
