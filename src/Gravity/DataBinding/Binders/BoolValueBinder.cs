using UnityEngine;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Shows targets (this GameObject when none are set) while the bool at sourcePath is true
    /// (false with reverse). A disabled binder leaves its targets as they are.
    /// </summary>
    public class BoolValueBinder : MonoBehaviour
    {
        public string sourcePath;
        public GameObject[] targets;
        public bool reverse;

        private bool boolValue;
        private IBinding binding;
        private IDataContext dataContext;

        public bool BoolValue
        {
            get { return boolValue; }
            set
            {
                boolValue = value;
                if (enabled)
                {
                    Apply();
                }
            }
        }

        void Start()
        {
            binding = new Binding(sourcePath, this, "BoolValue");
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

        private void Apply()
        {
            bool active = boolValue != reverse;
            if (targets == null || targets.Length == 0)
            {
                gameObject.SetActive(active);
                return;
            }

            foreach (GameObject target in targets)
            {
                if (target != null)
                {
                    target.SetActive(active);
                }
            }
        }
    }
}
