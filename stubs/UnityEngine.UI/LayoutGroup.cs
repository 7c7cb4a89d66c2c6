// Stand-in for Unity's LayoutGroup (UnityEngine.UI): the base of the layout components (no layout is done).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }
}
