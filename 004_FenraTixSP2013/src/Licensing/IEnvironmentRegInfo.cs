/*
 * Declares environment registration data carrying a settable installed date.
 */
using System;

namespace FenraTix.SP2013.Licensing
{
    public interface IEnvironmentRegInfo
    {
        DateTime InstalledDate { get; set; }
    }
}
