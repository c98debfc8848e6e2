// Stand-ins for Unity's UI parts, which no registry serves: TextMeshPro's text, the UI extensions'
// scroll snap (its children are the pages; a swipe to a page raises its event), the event system's
// pointer handlers, UnityEvent, and the scene-management namespace that GameManager names.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public int StartingScreen, CurrentPage;
        public UnityEvent<int> OnSelectionPageChangedEvent = new UnityEvent<int>();

        void Start() => CurrentPage = StartingScreen;

        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex >= transform.children.Count) return;
            CurrentPage = screenIndex;
            OnSelectionPageChangedEvent.Invoke(screenIndex);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        Action<T0> listeners;

        public void AddListener(Action<T0> call) => listeners += call;

        public void Invoke(T0 arg0) => listeners?.Invoke(arg0);
    }
}

namespace UnityEngine.SceneManagement { }
