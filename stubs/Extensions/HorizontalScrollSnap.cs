// Stand-in for Unity UI Extensions' HorizontalScrollSnap: the page shown (its children are the pages); no scrolling or layout.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        [Serializable]
        public class SelectionPageChangedEvent : UnityEvent<int> { }

        /// <summary>The page (0-based) shown once Start has run.</summary>
        public int StartingScreen = 0;

        [SerializeField] SelectionPageChangedEvent m_OnSelectionPageChangedEvent = new SelectionPageChangedEvent();
        public SelectionPageChangedEvent OnSelectionPageChangedEvent
        {
            get { return m_OnSelectionPageChangedEvent; }
            set { m_OnSelectionPageChangedEvent = value; }
        }

        int _currentPage;
        public int CurrentPage { get { return _currentPage; } }

        void Start() { _currentPage = StartingScreen; }

        /// <summary>The player moves to a page: out-of-range indices are ignored; otherwise OnSelectionPageChangedEvent is raised.</summary>
        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex >= transform.childCount) return;
            _currentPage = screenIndex;
            m_OnSelectionPageChangedEvent.Invoke(_currentPage);
        }
    }
}
