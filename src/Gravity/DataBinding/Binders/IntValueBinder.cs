using UnityEngine;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Shows the one of targets whose index is the int at sourcePath and hides the others
    /// (all hidden when the value is out of range). A disabled binder leaves its targets as they are.
    /// </summary>
    public class IntValueBinder : SourceValueBinder
    {

        private int intValue;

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

        protected override string ValuePropertyName
        {
            get { return "IntValue"; }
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
