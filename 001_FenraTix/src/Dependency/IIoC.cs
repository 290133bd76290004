/*
 * Declares a container that registers a builder per type and optional name, resolves instances
 * from those builders, and removes registrations again.
 */
using System;

namespace FenraTix.Dependency
{
    public interface IIoC
    {
        T Resolve<T>() where T : class;
        T Resolve<T>(string name) where T : class;
        void Register<T>(Func<T> builder, bool useNewInstanceEachResolve) where T : class;
        void Register<T>(Func<T> builder, bool useNewInstanceEachResolve, string instanceName) where T : class;
        void Unregister<T>() where T : class;
        void Unregister<T>(string name) where T : class;
    }
}
