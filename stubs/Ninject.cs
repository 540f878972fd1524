// Stand-in for Ninject and Ninject.Web.Common, which no registry here serves: only the members that
// App_Start/NinjectWebCommon.cs calls. The kernel builds what is bound to a type, and a concrete type that
// is not bound (a controller) through its constructor with the most parameters, each resolved in turn.
// Bootstrapper.Initialize hands the kernel to MVC, so that controllers are created through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ninject
{
    public interface IKernel : IDisposable
    {
        BindingTo<T> Bind<T>();
        object Get(Type service);
    }

    public class BindingTo<T>
    {
        private readonly Dictionary<Type, Func<IKernel, object>> bindings;

        internal BindingTo(Dictionary<Type, Func<IKernel, object>> bindings)
        {
            this.bindings = bindings;
        }

        public void To<TImplementation>() where TImplementation : T
        {
            bindings[typeof(T)] = kernel => kernel.Get(typeof(TImplementation));
        }

        public void ToMethod(Func<IKernel, T> method)
        {
            bindings[typeof(T)] = kernel => method(kernel);
        }
    }

    public class StandardKernel : IKernel, IDependencyResolver
    {
        private readonly Dictionary<Type, Func<IKernel, object>> bindings = new Dictionary<Type, Func<IKernel, object>>();

        public BindingTo<T> Bind<T>()
        {
            return new BindingTo<T>(bindings);
        }

        public object Get(Type service)
        {
            Func<IKernel, object> binding;
            if (bindings.TryGetValue(service, out binding))
                return binding(this);
            // An abstract or open generic type with no binding gives null here, unlike Ninject,
            // which throws an ActivationException.
            if (service.IsAbstract || service.ContainsGenericParameters)
                return null;
            var constructor = service.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null)
                return null;
            return constructor.Invoke(constructor.GetParameters().Select(p => Get(p.ParameterType)).ToArray());
        }

        public object GetService(Type serviceType)
        {
            return Get(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            var service = bindings.ContainsKey(serviceType) ? Get(serviceType) : null;
            return service == null ? new object[0] : new[] { service };
        }

        public void Dispose()
        {
            bindings.Clear();
        }
    }
}

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        private static IKernel kernel;

        public IKernel Kernel
        {
            get { return kernel; }
        }

        public void Initialize(Func<IKernel> createKernel)
        {
            kernel = createKernel();
            DependencyResolver.SetResolver((IDependencyResolver)kernel);
        }

        public void ShutDown()
        {
            if (kernel != null)
                kernel.Dispose();
            kernel = null;
        }
    }

    public class OnePerRequestHttpModule : IHttpModule
    {
        /// <summary>
        /// Empty in this stub, whereas Ninject's module hooks request end to dispose objects scoped
        /// to the request.
        /// </summary>
        public void Init(HttpApplication context)
        {
        }

        public void Dispose()
        {
        }
    }

    public class NinjectHttpModule : OnePerRequestHttpModule
    {
    }

    public class HttpApplicationInitializationHttpModule : OnePerRequestHttpModule
    {
    }
}
