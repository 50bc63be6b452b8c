/*
 * Resolves services from the SimpleInjector container it is given, so callers depend on IResolver
 * rather than on the container.
 */
using SimpleInjector;

namespace DALDAREX.Viewer.Mobile.Shared.Resolver
{
    public class Resolver : IResolver
    {
        private readonly Container container;

        public Resolver(Container container)
        {
            this.container = container;
        }

        public T Resolve<T>() where T : class
        {
            return this.container.GetInstance<T>();
        }
    }
}
