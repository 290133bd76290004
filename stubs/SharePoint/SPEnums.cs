// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint enumerations and built-in field ids): only the values the parts and a host use.
using System;

namespace Microsoft.SharePoint
{
    public enum SPUrlZone
    {
        Default,
        Intranet,
        Internet,
        Custom,
        Extranet
    }

    [Flags]
    public enum SPBasePermissions : ulong
    {
        EmptyMask = 0,
        ViewListItems = 1,
        AddListItems = 2,
        EditListItems = 4,
        DeleteListItems = 8,
        FullMask = 0x7FFFFFFFFFFFFFFF
    }

    public enum SPBaseType
    {
        GenericList = 0,
        DocumentLibrary = 1
    }

    public enum SPListTemplateType
    {
        GenericList = 100,
        DocumentLibrary = 101,
        Tasks = 107,
        TasksWithTimelineAndHierarchy = 171
    }

    public enum SPFieldType
    {
        Invalid,
        Integer,
        Text,
        Note,
        DateTime,
        Counter,
        Choice,
        Lookup,
        Boolean,
        Number,
        Currency,
        URL,
        Computed,
        Calculated,
        Attachments,
        User,
        File
    }

    public enum SPQueryThrottleOption
    {
        Default,
        Override,
        Strict
    }

    /// <summary>Ids of the built-in fields that the parts test for.</summary>
    public static class SPBuiltInFieldId
    {
        public static readonly Guid ParentLeafName = new Guid("5c1a9d1e-0a34-4b6f-9c57-2b41c1d6e701");

        public static readonly Guid ParentVersionString = new Guid("5c1a9d1e-0a34-4b6f-9c57-2b41c1d6e702");
    }
}
