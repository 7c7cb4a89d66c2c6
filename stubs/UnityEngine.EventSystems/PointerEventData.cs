// Stand-in for Unity's PointerEventData (UnityEngine.EventSystems): a pointer's screen position, movement and clicks.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public int clickCount { get; set; }

        // The camera of the raycast that found the pressed object; nothing is raycast here, so none
        // (a screen-space overlay canvas, where screen and canvas points coincide).
        public Camera pressEventCamera
        {
            get { return null; }
        }
    }
}
