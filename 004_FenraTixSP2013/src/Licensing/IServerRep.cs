/*
 * Declares a server's identity as a settable GUID and name.
 */
using System;

namespace FenraTix.SP2013.Licensing
{
    public interface IServerRep
    {
        Guid Id { get; set; }

        string Name { get; set; }
    }
}
