// Stand-in for Unity's Selectable (UnityEngine.UI): the base of the UI controls; keeps whether it takes input.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // Takes input when interactable.
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }
    }
}
