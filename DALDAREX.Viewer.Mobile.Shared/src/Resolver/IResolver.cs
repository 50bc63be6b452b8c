namespace DALDAREX.Viewer.Mobile.Shared.Resolver
{
    /// <summary>
    /// This is the contract used to retrieve data at runtime, allowing decoupling of concrete instances from usage in the lower layers
    /// </summary>
    public interface IResolver
    {
        /// <summary>
        /// Only reference types can be resolved, as the class constraint requires.
        /// </summary>
        T Resolve<T>() 
            where T :class;
    }
}
