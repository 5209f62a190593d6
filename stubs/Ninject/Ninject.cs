// Stand-in for Ninject 3, Ninject.Web.Common and Ninject.Web.Mvc, which no registry here serves:
// only what App_Start/NinjectWebCommon.cs calls, and MVC's DependencyResolver set from the kernel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ninject
{
    public interface IKernel : IDisposable
    {
        Binding<T> Bind<T>();
        object Get(Type type);
    }

    public class Binding<T>
    {
        private readonly StandardKernel kernel;
        internal Binding(StandardKernel kernel) { this.kernel = kernel; }
        public void To<TImplementation>() where TImplementation : T { kernel.bindings[typeof(T)] = () => kernel.Create(typeof(TImplementation)); }
        public void ToMethod(Func<IKernel, T> method) { kernel.bindings[typeof(T)] = () => method(kernel); }
    }

    public class StandardKernel : IKernel
    {
        internal readonly Dictionary<Type, Func<object>> bindings = new Dictionary<Type, Func<object>>();

        public Binding<T> Bind<T>() { return new Binding<T>(this); }

        // A bound type comes from its binding, an unbound class from its public constructor; else null.
        public object Get(Type type)
        {
            Func<object> bound;
            if (bindings.TryGetValue(type, out bound)) return bound();
            return type.IsAbstract ? null : Create(type);
        }

        internal object Create(Type type)
        {
            var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            return ctor == null ? null : ctor.Invoke(ctor.GetParameters().Select(p => Get(p.ParameterType)).ToArray());
        }

        public void Dispose() { bindings.Clear(); }
    }
}

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        private static IKernel kernel;
        public IKernel Kernel { get { return kernel; } }

        public void Initialize(Func<IKernel> createKernelCallback)
        {
            kernel = createKernelCallback();
            DependencyResolver.SetResolver(kernel.Get, t => new[] { kernel.Get(t) }.Where(o => o != null));
        }

        public void ShutDown() { kernel.Dispose(); }
    }

    // No binding here is request-scoped, so the modules have nothing to do.
    public class OnePerRequestHttpModule : IHttpModule
    {
        public void Init(HttpApplication context) { }
        public void Dispose() { }
    }
    public class NinjectHttpModule : OnePerRequestHttpModule { }
    public class HttpApplicationInitializationHttpModule : OnePerRequestHttpModule { }
}
