using UnityEngine;

namespace Gravity.DataBinding
{
    public static class BindingUtility
    {
        /// <summary>The nearest data context on the transform or one of its parents, or null.</summary>
        public static IDataContext FindDataContext(Transform transform)
        {
            for (Transform current = transform; current != null; current = current.parent)
            {
                IDataContext dataContext = current.GetComponent<IDataContext>();
                if (dataContext != null)
                {
                    return dataContext;
                }
            }

            return null;
        }
    }
}
