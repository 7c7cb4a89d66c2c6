// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the scene object that routes input to the UI.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
    }
}
