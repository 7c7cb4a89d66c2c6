/*
 * Turns a SwipePanel's right, left, begin-drag and end-drag events into command calls on
 * data-bound commands. Start subscribes to the panel's actions, binds each non-empty path to its
 * write-only command property, and registers the bindings with the nearest data context; OnDestroy
 * removes them. Each handler runs its command only when one is bound and CanExecute allows it, so
 * an unbound path turns that gesture into a no-op.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gravity.DataBinding
{
    public class SwipeBinder : MonoBehaviour
    {
        /// <summary>
        /// Each path is optional; an empty one leaves its command null.
        /// </summary>
        public string beginDragPath;
        public string sourcePathLeft;
        public string sourcePathRight;
        public string endDragPath;

        private SwipePanel swipe;
        private IDataContext dataContext;
        private List<IBinding> bindings;
        private ICommand leftCommand;
        private ICommand rightCommand;
        private ICommand beginCommond;
        private ICommand endCommond;

        /// <summary>
        /// The binding sets this by the name "EndCommond", so the string and the property name must
        /// match exactly.
        /// </summary>
        public ICommand EndCommond
        {
            set { endCommond = value; }
        }

        /// <summary>
        /// Bound by the name "BeginCommond"; a rename must also change that string.
        /// </summary>
        public ICommand BeginCommond
        {
            set { beginCommond = value; }
        }

        public ICommand RightCommand
        {
            set { rightCommand = value; }
        }

        public ICommand LeftCommand
        {
            set { leftCommand = value; }
        }

        void Start()
        {
            // The panel subscriptions are made before the context lookup, so gestures are still
            // handled even when no context is found.
            CreateBinding();
            dataContext = BindingUtility.FindDataContext(transform);

            if (dataContext == null)
            {
                Debug.LogError("Failed to find data context");
                return;
            }

            dataContext.AddBinding(bindings);
        }

        void OnDestroy()
        {
            if (dataContext != null)
            {
                dataContext.RemoveBinding(bindings);
            }
        }

        private void CreateBinding()
        {
            // Requires a SwipePanel on the same GameObject.
            swipe = GetComponent<SwipePanel>();
            bindings = new List<IBinding>();

            // The rotate actions map to the right and left commands, and the drag actions map to
            // the begin and end commands.
            swipe.RightRoteAction += RightRotateClick;
            swipe.LeftRoteAction += LeftRotateClick;
            swipe.BeginDragAction += BeginDragClick;
            swipe.EndDragAction += EndDragClick;

            if (!string.IsNullOrEmpty(sourcePathLeft))
            {
                bindings.Add(new Binding(sourcePathLeft, this, "LeftCommand"));
            }

            if (!string.IsNullOrEmpty(sourcePathRight))
            {
                bindings.Add(new Binding(sourcePathRight, this, "RightCommand"));
            }

            if (!string.IsNullOrEmpty(beginDragPath))
            {
                bindings.Add(new Binding(beginDragPath, this, "BeginCommond"));
            }

            if (!string.IsNullOrEmpty(endDragPath))
            {
                bindings.Add(new Binding(endDragPath, this, "EndCommond"));
            }

        }

        private void RightRotateClick()
        {
            if (rightCommand != null && rightCommand.CanExecute())
            {
                rightCommand.Execute();
            }
        }

        private void LeftRotateClick()
        {
            if (leftCommand != null && leftCommand.CanExecute())
            {
                leftCommand.Execute();
            }
        }

        private void BeginDragClick()
        {
            if (beginCommond != null && beginCommond.CanExecute())
            {
                beginCommond.Execute();
            }
        }

        private void EndDragClick()
        {
            if (endCommond != null && endCommond.CanExecute())
            {
                endCommond.Execute();
            }
        }
    }
}
