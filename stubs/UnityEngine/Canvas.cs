// Stand-in for Unity's Canvas: the root of a UI tree; keeps its sorting order and camera (nothing is drawn).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField]
        private int m_SortingOrder;

        [SerializeField]
        private Camera m_Camera;

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        // A canvas with no canvas above it.
        public bool isRootCanvas
        {
            get
            {
                var above = transform.parent;
                return above == null || above.GetComponentInParent<Canvas>() == null;
            }
        }
    }
}
