using FenraTix.Security.CodeAccess.Exceptions;

namespace FenraTix.Security.CodeAccess
{
    public sealed class CodeAccessWatcher
    {
        private static CodeAccessWatcher instance;

        private CodeAccessWatcher() { }


        /// <summary>
        /// Gets a instance of the <see cref="CodeAccessWatcher"/> for the current assembly.
        /// </summary>
        /// <value>The local <see cref="CodeAccessWatcher"/> instance.</value>
        public static CodeAccessWatcher Local
        {
            get
            {
                if (instance == null)
                {
                    instance = new CodeAccessWatcher();
                }

                return instance;
            }
        }

        /// <summary>
        /// Checks the code access for a property getter invocation.
        /// </summary>
        /// <exception cref="CodeAccessException">When lognamed assembly (or friends in the trees) is not guilty of retrieving this value..</exception>
        public void CheckPropertyGetterAccess()
        {
            const int numberOfCallsToCheck = 1;
            if (!AssemblyChecker.CheckRunningAccess(4, numberOfCallsToCheck))
                throw new CodeAccessException();
        }

        /// <summary>
        /// Checks the code access for a property setter invocation.
        /// </summary>
        /// <exception cref="CodeAccessException">When lognamed assembly (or friends in the trees) is not guilty of setting this value..</exception>
        public void CheckPropertySetterAccess()
        {
            const int numberOfCallsToCheck = 1;

            if (!AssemblyChecker.CheckRunningAccess(4, numberOfCallsToCheck))
                throw new CodeAccessException();
        }

        /// <summary>
        /// Checks the code access for a method invocation.
        /// </summary>
        /// <exception cref="CodeAccessException">When lognamed assembly (or friends in the trees) is not guilty of setting this value..</exception>
        public void CheckMethodAcess()
        {
            const int numberOfCallsToCheck = 1;
            if (!AssemblyChecker.CheckRunningAccess(4, numberOfCallsToCheck))
                throw new CodeAccessException();
        }
    }
}
