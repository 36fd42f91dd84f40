// Stand-in for the Castle Windsor 2 registration members that this program calls and that Windsor 6 no
// longer has. Each hands on to Windsor 6's own registration; the key becomes the component's name.
using System;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;

namespace Castle.Windsor
{
    public static class Windsor2ContainerRegistration
    {
        public static IWindsorContainer AddComponent(this IWindsorContainer container, string key, Type serviceType, Type classType)
        {
            return container.Register(Component.For(serviceType).ImplementedBy(classType).Named(key));
        }

        public static IWindsorContainer AddComponent(this IWindsorContainer container, string key, Type classType)
        {
            return container.AddComponent(key, classType, classType);
        }
    }
}

namespace Castle.MicroKernel.Facilities
{
    public static class Windsor2KernelRegistration
    {
        public static IKernel AddComponentInstance(this IKernel kernel, string key, Type serviceType, object instance)
        {
            return kernel.Register(Component.For(serviceType).Instance(instance).Named(key));
        }
    }
}
