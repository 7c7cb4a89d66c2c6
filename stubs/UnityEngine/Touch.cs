// Stand-in for the Unity engine's Touch (one finger on the screen).
namespace UnityEngine
{
    /// <summary>
    /// Holds only position and phase, while Unity's Touch also has fingerId and deltaPosition.
    /// </summary>
    public struct Touch
    {
        private Vector2 m_Position;
        private TouchPhase m_Phase;

        public Vector2 position { get { return m_Position; } set { m_Position = value; } }

        public TouchPhase phase { get { return m_Phase; } set { m_Phase = value; } }
    }
}
