/*
 * Holds one process-wide Windsor container for static lookup. Initialise must run before Resolve;
 * otherwise Resolve calls through a null container and throws.
 */
using Castle.Windsor;

namespace Mivolin.Common.Utility
{
    public static class IoC
    {
        private static IWindsorContainer _container;

        public static IWindsorContainer Container
        {
            get { return _container; }
        }

        public static void Initialise(IWindsorContainer container)
        {
            _container = container;
        }

        public static T Resolve<T>()
        {
            return _container.Resolve<T>();
        }
    }
}
