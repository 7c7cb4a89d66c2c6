using UnityEngine;

namespace Gravity.DataBinding
{
    /// <summary>
    /// A binder that binds the value at sourcePath, in its DataContext, to its own property of the given name
    /// and shows or hides targets by it; the binding is made in Start and refreshed when the binder is enabled.
    /// </summary>
    public abstract class SourceValueBinder : MonoBehaviour
    {
        public string sourcePath;
        public GameObject[] targets;

        private IBinding binding;
        private IDataContext dataContext;

        protected abstract string ValuePropertyName { get; }

        void Start()
        {
            binding = new Binding(sourcePath, this, ValuePropertyName);
            dataContext = BindingUtility.FindDataContext(transform);
            if (dataContext == null)
            {
                Debug.LogError("Failed to find DataContext", gameObject);
                return;
            }

            dataContext.AddBinding(binding);
        }

        void OnEnable()
        {
            if (binding != null)
            {
                binding.UpdateTarget();
            }
        }

        void OnDestroy()
        {
            if (dataContext != null)
            {
                dataContext.RemoveBinding(binding);
            }
        }
    }
}
