/*
 * Exposes signature checks, checksum and fingerprint computation as static calls, each passing its
 * arguments unchanged to the Invoke method of a shared Instance on its own holder type and
 * returning that result. The class does no computation itself and holds no state beyond one hash
 * provider field.
 */
namespace Checksums {
    public static class ChecksumService {
        private static readonly IUInt32HashProviderA DefaultHashProvider = new HashProvider();

        public static bool CheckSignature(IUInt16HashProvider source, IUInt32HashProviderA hashProvider, string text, int length, uint seed) {
            return ValueHolder02.Instance.Invoke(source, hashProvider, text, length, seed);
        }

        /// <summary>
        /// Same inputs as the first overload plus an expected string, forwarded to a different
        /// holder.
        /// </summary>
        public static bool CheckSignature(IUInt16HashProvider source, IUInt32HashProviderA hashProvider, string text, int length, uint seed, string expected) {
            return ValueHolder08.Instance.Invoke(source, hashProvider, text, length, seed, expected);
        }

        public static uint ComputeChecksum(string text) {
            return ValueHolder10.Instance.Invoke(text);
        }

        public static uint ComputeFingerprint(string value) {
            return ValueHolder12.Instance.Invoke(value);
        }

        private static byte[] GetBytes(string text) {
            return ValueHolder22.Instance.Invoke(text);
        }

        private static bool FindSignature(IUInt16HashProvider source, byte[] data) {
            return ValueHolder32.Instance.Invoke(source, data);
        }

        /// <summary>
        /// Overload resolution keeps this private form apart from the public ones by its byte
        /// array, extra uint value and the hash provider coming first.
        /// </summary>
        private static bool CheckSignature(IUInt32HashProviderA hashProvider, IUInt16HashProvider source, byte[] data, uint value, int length, uint seed) {
            return ValueHolder16.Instance.Invoke(hashProvider, source, data, value, length, seed);
        }
    }
}
