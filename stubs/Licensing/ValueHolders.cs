// Stand-in for the hidden licence-key code (the ValueHolder classes and the checksum types that the
// licence checker, the key validator, ChecksumService and LicenseKeyHasher call). The real code is not
// part of this build and is not recovered here. This stand-in always refuses: no key validates, a key
// gives no servers, nothing decrypts, and every hash throws NotSupportedException.
using System;
using FenraTix.SP2013.Licensing;
using FenraTix.SP2013.Licensing.Implementations.OnPrem;

namespace Checksums
{
    public interface IUInt16HashProvider
    {
    }

    public interface IUInt32HashProviderA
    {
        uint ComputeHash(byte[] data);
    }

    public sealed class ChecksumCalculator : IUInt16HashProvider
    {
    }

    public sealed class HashProvider : IUInt32HashProviderA
    {
        public uint ComputeHash(byte[] data) { throw new NotSupportedException(); }
    }

    // Key checks: nothing validates.
    public sealed class ValueHolder01 { public static readonly ValueHolder01 Instance = new ValueHolder01(); public bool Invoke(OnPremLicenseKeyValidator validator, string serverLicenseKey, ILicensedProductInstance product) { return false; } }
    public sealed class ValueHolder02 { public static readonly ValueHolder02 Instance = new ValueHolder02(); public bool Invoke(IUInt16HashProvider source, IUInt32HashProviderA hashProvider, string text, int length, uint seed) { return false; } }
    public sealed class ValueHolder06 { public static readonly ValueHolder06 Instance = new ValueHolder06(); public bool Invoke(OnPremiseLicenseChecker checker, string key, Guid productId) { return false; } }
    public sealed class ValueHolder08 { public static readonly ValueHolder08 Instance = new ValueHolder08(); public bool Invoke(IUInt16HashProvider source, IUInt32HashProviderA hashProvider, string text, int length, uint seed, string expected) { return false; } }
    public sealed class ValueHolder16 { public static readonly ValueHolder16 Instance = new ValueHolder16(); public bool Invoke(IUInt32HashProviderA hashProvider, IUInt16HashProvider source, byte[] data, uint value, int length, uint seed) { return false; } }
    public sealed class ValueHolder32 { public static readonly ValueHolder32 Instance = new ValueHolder32(); public bool Invoke(IUInt16HashProvider source, byte[] data) { return false; } }

    // A key gives no servers; nothing decrypts.
    public sealed class ValueHolder31 { public static readonly ValueHolder31 Instance = new ValueHolder31(); public int Invoke(OnPremLicenseKeyValidator validator, string serverLicenseKey, ILicensedProductInstance product) { return 0; } }
    public sealed class ValueHolder03 { public static readonly ValueHolder03 Instance = new ValueHolder03(); public string Invoke(string encryptedValue, string key) { return null; } }
    public sealed class ValueHolder27 { public static readonly ValueHolder27 Instance = new ValueHolder27(); public string Invoke(string first, string second) { return null; } }

    // Hashes: none is computed.
    public sealed class ValueHolder10 { public static readonly ValueHolder10 Instance = new ValueHolder10(); public uint Invoke(string text) { throw new NotSupportedException(); } }
    public sealed class ValueHolder12 { public static readonly ValueHolder12 Instance = new ValueHolder12(); public uint Invoke(string value) { throw new NotSupportedException(); } }
    public sealed class ValueHolder22 { public static readonly ValueHolder22 Instance = new ValueHolder22(); public byte[] Invoke(string text) { throw new NotSupportedException(); } }
    public sealed class ValueHolder23 { public static readonly ValueHolder23 Instance = new ValueHolder23(); public uint Invoke(uint value, int count) { throw new NotSupportedException(); } }
    public sealed class ValueHolder29 { public static readonly ValueHolder29 Instance = new ValueHolder29(); public uint Invoke(LicenseKeyHasher hasher, byte[] data) { throw new NotSupportedException(); } }
    public sealed class ValueHolder18 { public static readonly ValueHolder18 Instance = new ValueHolder18(); public void Invoke(ref uint a, ref uint b, ref uint c) { throw new NotSupportedException(); } }
    public sealed class ValueHolder21 { public static readonly ValueHolder21 Instance = new ValueHolder21(); public void Invoke(ref uint a, ref uint b, ref uint c) { throw new NotSupportedException(); } }
}
