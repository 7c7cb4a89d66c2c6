// Stand-in for Unity's ScrollRect (UnityEngine.UI): keeps its content, viewport, scroll position and velocity, and
// reports a change of the scroll position through onValueChanged in the frame's LateUpdate (nothing is laid out or dragged).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;

        [SerializeField]
        private bool m_Horizontal = true;

        [SerializeField]
        private bool m_Vertical = true;

        [SerializeField]
        private RectTransform m_Viewport;

        [SerializeField]
        private Scrollbar m_HorizontalScrollbar;

        [SerializeField]
        private Scrollbar m_VerticalScrollbar;

        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        // Content starts at its top-left: scrolled fully left (x = 0) and fully up (y = 1).
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        private Vector2 m_PrevPosition = new Vector2(0f, 1f);
        private Vector2 m_Velocity;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        /// <summary>
        /// Only stored here, as is the vertical scrollbar; Unity's setters also hook the
        /// scrollbar's value change to the scroll position.
        /// </summary>
        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set { m_HorizontalScrollbar = value; }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set { m_VerticalScrollbar = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            // Only stored here: Unity's setter moves the content to match, and its getter derives
            // the value from the content's bounds.
            set { m_NormalizedPosition = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { m_NormalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { m_NormalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_PrevPosition = m_NormalizedPosition;
        }

        protected override void OnDisable()
        {
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        /// <summary>
        /// Unity also moves the content here by velocity, inertia and elasticity; this stub only
        /// reports a changed position.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (m_NormalizedPosition != m_PrevPosition)
            {
                m_PrevPosition = m_NormalizedPosition;
                m_OnValueChanged.Invoke(m_NormalizedPosition);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            m_Velocity = Vector2.zero;
        }

        /// <summary>
        /// Empty, unlike Unity, which moves the content while dragging.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
