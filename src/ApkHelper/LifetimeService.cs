using System;
using System.Collections.Generic;

namespace ApkHelper
{
    /// <summary>The program's services, registered once (MainWindow registers itself as IMainWindow).</summary>
    public class LifetimeService
    {
        public static LifetimeService Instance = new LifetimeService();
        public ServiceContainer Container = new ServiceContainer();
    }

    public class ServiceContainer
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void Register<T>(T service)
        {
            services[typeof(T)] = service;
        }

        public T Resolve<T>()
        {
            return (T)services[typeof(T)];
        }
    }
}
