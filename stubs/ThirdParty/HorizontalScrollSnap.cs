// Stand-in for HorizontalScrollSnap (UnityEngine.UI.Extensions, third-party UI add-on): a small working replacement.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Keeps a current page over the children of its content and raises the page-changed event
    /// on each change; Direction is +1 or -1, the way the last drag went (0 before any drag:
    /// NextScreen/PreviousScreen called from code leave it, as LevelButtonRoot's setup expects).
    /// </summary>
    public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Transform _screensContainer;
        public float _swipeThreshold = 100f;
        public UnityEvent OnSelectionPageChangedEvent = new UnityEvent();

        int m_pageCount;
        Vector2 m_dragStart;

        public int CurrentPage { get; private set; }
        public int Direction { get; private set; }
        public bool IsBeingDragged { get; private set; }

        /// <summary>
        /// Counts the pages: the children of the content.
        /// </summary>
        public void Setup()
        {
            m_pageCount = _screensContainer != null ? _screensContainer.childCount : 0;
            CurrentPage = Mathf.Clamp(CurrentPage, 0, Mathf.Max(m_pageCount - 1, 0));
        }

        public void NextScreen()
        {
            ChangePage(1);
        }

        public void PreviousScreen()
        {
            ChangePage(-1);
        }

        void ChangePage(int direction)
        {
            int page = Mathf.Clamp(CurrentPage + direction, 0, Mathf.Max(m_pageCount - 1, 0));
            if (page == CurrentPage)
            {
                return;
            }
            CurrentPage = page;
            OnSelectionPageChangedEvent.Invoke();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            IsBeingDragged = true;
            m_dragStart = eventData.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        /// <summary>
        /// A drag to the left by more than the threshold shows the next page, to the right the previous.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            IsBeingDragged = false;
            float delta = eventData.position.x - m_dragStart.x;
            if (delta <= -_swipeThreshold)
            {
                Direction = 1;
                NextScreen();
            }
            else if (delta >= _swipeThreshold)
            {
                Direction = -1;
                PreviousScreen();
            }
        }
    }
}
