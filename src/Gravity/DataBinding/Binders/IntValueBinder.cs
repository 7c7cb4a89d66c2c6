using UnityEngine;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Shows the one of targets whose index is the int at sourcePath and hides the others
    /// (all hidden when the value is out of range). A disabled binder leaves its targets as they are.
    /// </summary>
    public class IntValueBinder : MonoBehaviour
    {
        public string sourcePath;
        public GameObject[] targets;

        private int intValue;
        private IBinding binding;
        private IDataContext dataContext;

        public int IntValue
        {
            get { return intValue; }
            set
            {
                intValue = value;
                if (enabled)
                {
                    Apply();
                }
            }
        }

        void Start()
        {
            binding = new Binding(sourcePath, this, "IntValue");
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
            if (targets == null)
            {
                return;
            }

            for (int i = 0; i < targets.Length; i++)
            {
                if (targets[i] != null)
                {
                    targets[i].SetActive(i == intValue);
                }
            }
        }
    }
}
