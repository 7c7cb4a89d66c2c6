namespace Gravity.DataBinding
{
    /// <summary>
    /// A link from a source path to a member of a target, attached to a root (the data context's source)
    /// by the data context that holds it.
    /// </summary>
    public interface IBinding
    {
        string SourcePath { get; }

        /// <summary>Attaches to root, resolves the path, follows its changes and sets the target.</summary>
        void Bind(object root);

        /// <summary>Stops following the source.</summary>
        void Unbind();

        /// <summary>Sets the target from the source.</summary>
        void UpdateTarget();

        /// <summary>Sets the source from the target (two-way use).</summary>
        void UpdateSource();
    }

    /// <summary>
    /// The holder of bindings for a part of the UI: its Source is the root of the bindings' paths.
    /// </summary>
    public interface IDataContext
    {
        object Source { get; set; }

        void AddBinding(IBinding binding);
        void AddBinding(System.Collections.Generic.IEnumerable<IBinding> bindings);
        void RemoveBinding(IBinding binding);
        void RemoveBinding(System.Collections.Generic.IEnumerable<IBinding> bindings);
    }
}
