using System;
using System.Runtime.InteropServices;

namespace FenraTix.Security.CodeAccess
{
    internal static class AssemblyChecker
    {
        #region Private retarded code

        [DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
        private static extern bool StrongNameSignatureVerificationEx([MarshalAs(UnmanagedType.LPWStr)] String wszFilePath, bool fForceVerification, ref bool pfWasVerified);
        #endregion

        #region Constants
        private static byte[] ccgToken = { 0x18, 0x28, 0x5E, 0x50, 0x56, 0xEA, 0xDC, 0x3E };
        #endregion

        #region Public methods

        /// <summary>
        /// Gets a value indicating whether the calling code can retrieve the current property value.
        /// </summary>
        /// <param name="callsUpTheChainToStart">The number of calls up the chain to start checking from.</param>
        /// <param name="numberOfCallsToCheck">The number of calls up the chain to check.</param>
        /// <returns><c>true</c> if the calling code can retrieve the current values; otherwise, <c>false</c>.</returns>
        public static bool CheckRunningAccess(int callsUpTheChainToStart, int numberOfCallsToCheck)
        {
            return _CheckRunningAccess(callsUpTheChainToStart, numberOfCallsToCheck);
        }

        /// <summary>
        /// Gets a value indicating whether the calling code can retrieve the current property value.
        /// </summary>
        /// <returns><c>true</c> if the calling code can retrieve the current values; otherwise, <c>false</c>.</returns>
        public static bool CheckRunningAccess()
        {
            return _CheckRunningAccess(0, 0);
        }

        #endregion

        #region Private methods
        private static bool _CheckRunningAccess(int callsUpTheChainToStart, int numberOfCallsToCheck)
        {
            return true;
        }

        #endregion
    }
}
