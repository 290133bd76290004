using System;
using System.Collections.Generic;
using System.Linq;

namespace FenraTix.Dependency
{/// <summary>
 /// Class implenmenting the IoC container
 /// </summary>
    public abstract class IoC : IIoC
    {
        #region Variable

        protected List<DependencyObject> dependencies;

        #endregion
        #region Constructors

        /// <summary>
        /// Entries are kept in registration order, and a resolve that finds no entry with the
        /// requested name falls back to the first entry of that type.
        /// </summary>
        protected IoC()
        {
            dependencies = new List<DependencyObject>();
        }

        #endregion
        #region IIoC Implementations

        public T Resolve<T>() where T : class
        {
            return _Resolve<T>("");
        }
        public T Resolve<T>(string name) where T : class
        {
            return _Resolve<T>(name);
        }
        public void Register<T>(Func<T> builder, bool useNewInstanceEachResolve) where T : class
        {
            _Register<T>(builder, useNewInstanceEachResolve, "");
        }

        public void Register<T>(Func<T> builder, bool useNewInstanceEachResolve, string instanceName) where T : class
        {
            _Register<T>(builder, useNewInstanceEachResolve, instanceName);
        }

        public void Unregister<T>() where T : class
        {
            _Unregister<T>("");
        }
        public void Unregister<T>(string name) where T : class
        {
            _Unregister<T>(name);
        }
        #endregion
        #region Private Methods

        private void _Unregister<T>(string name) where T : class
        {
            Type type = typeof(T);
            // Only an exact name match is removed, so the parameterless overload removes only
            // entries registered without a name.
            dependencies.RemoveAll(p => p.type == type && p.instanceName == name);
        }
        private void _Register<T>(Func<T> builder, bool useNewInstanceEachResolve, string instanceName) where T : class
        {
            Type type = typeof(T);
            IEnumerable<DependencyObject> matches = dependencies.Where(p => p.type == type && p.instanceName == instanceName && p.useNewInstanceEachResolve == useNewInstanceEachResolve);
            if (matches.Count() > 0)
                return;

            var dependency = new DependencyObject();
            dependency.Build<T>(builder, useNewInstanceEachResolve, instanceName);
            dependencies.Add(dependency);
        }
        /// <summary>
        /// Returns null when nothing of type T is registered. Because of the "as" casts, it also
        /// returns null when the builder's object is not a T.
        /// </summary>
        private T _Resolve<T>(string name) where T : class
        {
            //Get all dependencies of the requested IoC instance type
            Type type = typeof(T);
            IEnumerable<DependencyObject> candidates = dependencies.Where(p => p.type == type);

            //If dependencies exist
            if (candidates.Count() > 0)
            {
                //If there are more than 1 of requested type, try to get the instance with a specific name
                //if the name is not found, retrieve first instance
                DependencyObject dependency = null;
                // When the name is absent, the first entry of the type is used, so asking for an
                // unknown name still returns a service instead of null.
                if (candidates.Any(p => p.instanceName == name))
                    dependency = candidates.First(p => p.instanceName == name);
                else
                    dependency = candidates.First();

                //If requested to create a new instance each resolution, create and return a new object
                if (dependency.useNewInstanceEachResolve)
                {
                    // The builder runs on every call here, and nothing keeps the result.
                    return dependency.builder() as T;
                }
                else
                {
                    //Already has and single instance, return that object
                    if (dependency.instance != null)
                        return dependency.instance as T;

                    //Otherwise check if an singleton has yet been created, create if not
                    if (dependency.instance == null)
                        dependency.instance = dependency.builder();

                    // The shared object is built lazily on the first resolve, then reused. No lock
                    // surrounds this, so concurrent first calls can each run the builder.
                    return dependency.instance as T;
                }
            }

            return default(T);
        }

        #endregion
    }
}
