using UnityEngine;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Shows targets (this GameObject when none are set) while the bool at sourcePath is true
    /// (false with reverse). A disabled binder leaves its targets as they are.
    /// </summary>
    public class BoolValueBinder : SourceValueBinder
    {
        public bool reverse;

        private bool boolValue;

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

        protected override string ValuePropertyName
        {
            get { return "BoolValue"; }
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
