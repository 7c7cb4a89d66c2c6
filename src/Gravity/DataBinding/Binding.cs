/*
 * Keeps a member of a target in step with a value reached through a dotted source path. The
 * constructor parses the path into steps. Bind stores the root in levels[0], and Resolve reads the
 * steps in turn, filling levels and hooking the events of each owner. A change at some level
 * re-resolves from there and calls UpdateTarget, which converts the value and writes it.
 * UpdateSource writes the other way, through the owner of the last step. The updating flag keeps
 * one write from running again inside itself.
 */
using System;
using System.Collections.Generic;
using Gravity.DataBinding.Converter;
using UnityEngine;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Binds the value at a dotted source path (e.g. "ShopViewModel.ShopCoinItemList[0].IconName") to a
    /// member of a target object. Every object along the path that raises PropertyChanged or
    /// CollectionChanged is followed, so the target is set again whenever any step of the path changes.
    /// While a step of the path is missing the target is left as it is.
    /// </summary>
    public class Binding : IBinding
    {
        /// <summary>
        /// Used whenever no converter was given; one instance is shared by all bindings.
        /// </summary>
        private static readonly IValueConverter defaultConverter = new DefaultValueConverter();

        private readonly string sourcePath;
        private readonly object target;
        private readonly string targetPath;
        private readonly IValueConverter converter;
        private readonly List<PathStep> steps;

        // levels[i] is the object on which step i is read; levels[steps.Count] is the value.
        private readonly object[] levels;
        /// <summary>
        /// observed[i] is the object whose events are hooked for step i. It is kept apart from
        /// levels so Unobserve unhooks exactly what was hooked.
        /// </summary>
        private readonly object[] observed;
        /// <summary>
        /// One delegate per level is made in the constructor, so the same instance can later be
        /// removed with -=.
        /// </summary>
        private readonly Action<object, string>[] propertyHandlers;
        private readonly Action<object, NotifyCollectionChangedEventArgs>[] collectionHandlers;
        /// <summary>
        /// Number of steps read so far. For "A.B.C" with B null, steps A and B read fine, giving a
        /// depth of 2. Step C then has a null owner, so IsResolved stays false.
        /// </summary>
        private int resolvedDepth;
        private bool bound;
        /// <summary>
        /// Set while a value is written either way. It stops a write that triggers change events
        /// from running again inside itself.
        /// </summary>
        private bool updating;

        public Binding(string sourcePath, object target, string targetPath)
            : this(sourcePath, target, targetPath, null)
        {
        }

        public Binding(string sourcePath, object target, string targetPath, IValueConverter converter)
        {
            this.sourcePath = sourcePath ?? string.Empty;
            this.target = target;
            this.targetPath = targetPath;
            this.converter = converter;

            steps = PropertyPath.Parse(this.sourcePath);
            levels = new object[steps.Count + 1];
            observed = new object[steps.Count];
            propertyHandlers = new Action<object, string>[steps.Count];
            collectionHandlers = new Action<object, NotifyCollectionChangedEventArgs>[steps.Count];
            for (int i = 0; i < steps.Count; i++)
            {
                // Copied per loop pass; the lambdas capturing i directly would share one variable
                // and all see steps.Count.
                int level = i;
                propertyHandlers[i] = (sender, propertyName) => OnPropertyChanged(level, sender, propertyName);
                // The event arguments are ignored; any collection change re-reads the step.
                collectionHandlers[i] = (sender, args) => OnCollectionChanged(level, sender);
            }
        }

        public string SourcePath
        {
            get { return sourcePath; }
        }

        public object Target
        {
            get { return target; }
        }

        public string TargetPath
        {
            get { return targetPath; }
        }

        public IValueConverter Converter
        {
            get { return converter; }
        }

        /// <summary>Whether every step of the source path resolves on the current root.</summary>
        public bool IsResolved
        {
            // With zero steps, Bind alone makes this true and Value is the root itself.
            get { return bound && resolvedDepth == steps.Count; }
        }

        /// <summary>The source value (null while the path does not resolve).</summary>
        public object Value
        {
            get { return IsResolved ? levels[steps.Count] : null; }
        }

        public void Bind(object root)
        {
            // Handlers hooked on an earlier root are removed before the new root is read.
            Unbind();
            bound = true;
            levels[0] = root;
            Resolve(0);
            UpdateTarget();
        }

        public void Unbind()
        {
            for (int i = 0; i < observed.Length; i++)
            {
                Unobserve(i);
            }

            for (int i = 0; i < levels.Length; i++)
            {
                levels[i] = null;
            }

            resolvedDepth = 0;
            bound = false;
        }

        public void UpdateTarget()
        {
            // While the path is unresolved the target keeps its old value.
            if (!IsResolved || target == null || string.IsNullOrEmpty(targetPath) || updating)
            {
                return;
            }

            updating = true;
            try
            {
                // An unknown member type falls back to object for the converter.
                Type targetType = PropertyPath.GetValueType(target, targetPath) ?? typeof(object);
                object value = levels[steps.Count];
                value = converter != null ? converter.Convert(value, targetType) : defaultConverter.Convert(value, targetType);
                // A failed set only logs a warning; nothing is thrown.
                if (!PropertyPath.SetValue(target, targetPath, value))
                {
                    Debug.LogWarning(string.Format("Binding: cannot set {0}.{1} from \"{2}\"", target.GetType().Name, targetPath, sourcePath));
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged, not rethrown, so they never reach whoever raised the
                // change event.
                Debug.LogError(string.Format("Binding \"{0}\" -> {1}.{2}: {3}", sourcePath, target.GetType().Name, targetPath, e));
            }
            finally
            {
                updating = false;
            }
        }

        public void UpdateSource()
        {
            // Only the owner of the last step must exist. For "A.B" a depth of 1 with A set is
            // enough to write B, even when reading B failed.
            if (!bound || steps.Count == 0 || resolvedDepth < steps.Count - 1 || levels[steps.Count - 1] == null || updating)
            {
                return;
            }

            updating = true;
            try
            {
                object owner = levels[steps.Count - 1];
                PathStep last = steps[steps.Count - 1];
                object value = PropertyPath.Resolve(target, targetPath);
                Type sourceType = PropertyPath.GetStepType(owner, last) ?? typeof(object);
                // ConvertBack turns the target's value into the type of the last step.
                value = converter != null ? converter.ConvertBack(value, sourceType) : defaultConverter.ConvertBack(value, sourceType);
                if (!PropertyPath.TrySetStep(owner, last, value))
                {
                    Debug.LogWarning(string.Format("Binding: cannot set source \"{0}\" from {1}.{2}", sourcePath, target.GetType().Name, targetPath));
                }
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Binding \"{0}\" <- {1}.{2}: {3}", sourcePath, target.GetType().Name, targetPath, e));
            }
            finally
            {
                updating = false;
            }

            // The source may have kept another value (a setter that clamps): show what it holds.
            Resolve(steps.Count - 1);
            // Runs after finally has cleared updating; otherwise UpdateTarget would return at
            // once.
            UpdateTarget();
        }

        /// <summary>Re-reads the path from step 'from' on, following the objects met on the way.</summary>
        private void Resolve(int from)
        {
            // Objects from the old path below 'from' are unhooked, so they no longer trigger this
            // binding.
            for (int i = from; i < steps.Count; i++)
            {
                Unobserve(i);
                levels[i + 1] = null;
            }

            // Levels up to 'from' stay valid; the depth is lowered only as far as 'from'.
            resolvedDepth = Math.Min(resolvedDepth, from);
            for (int i = from; i < steps.Count; i++)
            {
                object owner = levels[i];
                if (owner == null)
                {
                    resolvedDepth = i;
                    return;
                }

                // Hooked before reading, so the owner is watched even when the step is missing. A
                // member or index that appears later then re-reads the path.
                Observe(i, owner);

                object value;
                bool found;
                try
                {
                    found = PropertyPath.TryGetStep(owner, steps[i], out value);
                }
                catch (Exception e)
                {
                    // A throwing getter counts as a missing step.
                    Debug.LogError(string.Format("Binding \"{0}\": reading {1} failed: {2}", sourcePath, steps[i], e));
                    found = false;
                    value = null;
                }

                if (!found)
                {
                    resolvedDepth = i;
                    return;
                }

                levels[i + 1] = value;
                resolvedDepth = i + 1;
            }
        }

        private void Observe(int level, object owner)
        {
            observed[level] = owner;

            INotifyPropertyChanged notifier = owner as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += propertyHandlers[level];
            }

            INotifyCollectionChanged collection = owner as INotifyCollectionChanged;
            if (collection != null)
            {
                collection.CollectionChanged += collectionHandlers[level];
            }
        }

        private void Unobserve(int level)
        {
            object owner = observed[level];
            if (owner == null)
            {
                return;
            }

            observed[level] = null;

            INotifyPropertyChanged notifier = owner as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged -= propertyHandlers[level];
            }

            INotifyCollectionChanged collection = owner as INotifyCollectionChanged;
            if (collection != null)
            {
                collection.CollectionChanged -= collectionHandlers[level];
            }
        }

        private void OnPropertyChanged(int level, object sender, string propertyName)
        {
            // Events from an object no longer at this level are dropped.
            if (!bound || !ReferenceEquals(sender, observed[level]))
            {
                return;
            }

            PathStep step = steps[level];
            // A property step reacts only to its own name. An index step reacts only to an empty
            // name, which means that all properties may have changed. For example, step "IconName"
            // ignores an event for "Count".
            if (!string.IsNullOrEmpty(propertyName) && (step.IsIndex || propertyName != step.Name))
            {
                return;
            }

            // Only this step and those after it are read again; the levels above stay as they are.
            Resolve(level);
            UpdateTarget();
        }

        private void OnCollectionChanged(int level, object sender)
        {
            if (!bound || !ReferenceEquals(sender, observed[level]))
            {
                return;
            }

            // Any change to the collection re-reads the indexed item, wherever the change
            // happened.
            Resolve(level);
            UpdateTarget();
        }
    }
}
