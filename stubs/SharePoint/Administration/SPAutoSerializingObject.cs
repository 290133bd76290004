// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.Administration.SPAutoSerializingObject): the base of objects kept in the farm.
using System;

namespace Microsoft.SharePoint.Administration
{
    [Serializable]
    public class SPAutoSerializingObject
    {
    }
}
