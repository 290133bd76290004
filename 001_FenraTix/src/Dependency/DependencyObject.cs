using System;

namespace FenraTix.Dependency
{
    public class DependencyObject
    {
        /// <summary>
        /// Holds the shared object once it is built; it stays null until the first resolve of a
        /// shared registration.
        /// </summary>
        public object instance;

        /// <summary>
        /// This only builds new instances of the object on each call to Resolve<T>()
        /// </summary>
        public bool useNewInstanceEachResolve;
        public string instanceName = "";
        public Func<object> builder;
        public Type type;

        public DependencyObject()
        {

        }
        #region Public Methods

        /// <summary>
        /// T is stored as the lookup key, so entries are matched by the registered type, not by the
        /// runtime type the builder returns.
        /// </summary>
        public void Build<T>(Func<object> builder, bool useNewInstanceEachResolve, string instanceName)
        {
            this.builder = builder;
            this.useNewInstanceEachResolve = useNewInstanceEachResolve;
            this.instanceName = instanceName;

            type = typeof(T);
        }
        #endregion
    }
}
