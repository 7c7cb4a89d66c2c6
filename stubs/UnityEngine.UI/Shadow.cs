// Stand-in for Unity's Shadow (UnityEngine.UI): a text or image shadow effect (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Shadow : UIBehaviour
    {
    }
}
