// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.Administration.PersistedAttribute): marks a field that is kept with its object.
using System;

namespace Microsoft.SharePoint.Administration
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PersistedAttribute : Attribute
    {
    }
}
