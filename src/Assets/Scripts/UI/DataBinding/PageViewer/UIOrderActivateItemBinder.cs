/*
 * Binds the MaxItemCount of the UIOrderActivateItem on the same GameObject to the data-context
 * value at maxItemCountSourcePath. The binding is registered in Start and removed in OnDestroy.
 */
using UnityEngine;

namespace Gravity.DataBinding
{
    public class UIOrderActivateItemBinder : MonoBehaviour
    {
        public string maxItemCountSourcePath;

        private IBinding binding;
        private IDataContext dataContext;

        void Start()
        {
            CreateBinding();
            dataContext = BindingUtility.FindDataContext(transform);

            if (dataContext == null)
            {
                Debug.LogError("Failed to find DataContext");
                return;
            }

            dataContext.AddBinding(binding);
        }

        void OnDestroy()
        {
            if (dataContext != null)
            {
                dataContext.RemoveBinding(binding);
            }
        }

        private void CreateBinding()
        {
            UIOrderActivateItem item = GetComponent<UIOrderActivateItem>();
            // A single binding is always created, even when the path is empty.
            binding = new Binding(maxItemCountSourcePath, item, "MaxItemCount");
        }
    }

}
