/*
 * Computes a 32-bit hash of a byte array for a seed fixed at construction. Hashing, rotation and
 * both mixing steps are each passed to the Invoke method of a shared ValueHolder instance, and the
 * hasher keeps no state besides the seed.
 */
namespace Checksums
{
    public sealed class LicenseKeyHasher : IUInt32HashProviderA
    {
        private readonly uint seed;

        public LicenseKeyHasher(uint seed)
        {
            this.seed = seed;
        }

        public uint ComputeHash(byte[] data)
        {
            return ValueHolder29.Instance.Invoke(this, data);
        }

        private static uint Rotate(uint value, int count)
        {
            return ValueHolder23.Instance.Invoke(value, count);
        }

        private static void Mix(ref uint a, ref uint b, ref uint c)
        {
            ValueHolder21.Instance.Invoke(ref a, ref b, ref c);
        }

        private static void FinalMix(ref uint a, ref uint b, ref uint c)
        {
            ValueHolder18.Instance.Invoke(ref a, ref b, ref c);
        }
    }
}
