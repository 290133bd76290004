using System;
using System.Linq;

namespace FenraTix.SP2013.Lists.CAML
{
    public enum JoinType
    {
        // Performs a conjunctive filter between Where elements. 
        // That is, all Where elements in the same scope 
        // must be satisfied for the filter to be true. 
        // This is the default behaviour.
        And,

        // Performs a disjunctive filter between Where elements. 
        // That is, only one Where element on the same scope 
        // must be satisfied for the filter to be true.
        Or
    }

    /// <summary>
    /// Field value types used for CAML values; None means no field type is given.
    /// </summary>
    public enum FieldTypeValue
    {
        // No field type
        None,

        // A Microsoft SharePoint Foundation Boolean field type.
        Boolean,

        // A Microsoft SharePoint Foundation Choice field type.
        Choice,

        // ContentTypeId
        ContentTypeId,

        // A Microsoft SharePoint Foundation Counter field type.
        Counter,

        // A Microsoft SharePoint Foundation Currency field type.
        Currency,

        // A Microsoft SharePoint Foundation DateTime field type.
        DateTime,

        // A Microsoft SharePoint Foundation Guid field type.
        Guid,

        // A Microsoft SharePoint Foundation Integer field type.
        Integer,

        // A Microsoft SharePoint Foundation Lookup field type.
        Lookup,

        // A Microsoft SharePoint Foundation Note field type.
        Note,

        // A Microsoft SharePoint Foundation Number field type.
        Number,

        // A Microsoft SharePoint Foundation Text field type.
        Text,

        // A Microsoft SharePoint Foundation File field type (File name and extension).
        URL,

        // A Microsoft SharePoint Foundation User field type.
        User,

        // A Microsoft SharePoint Foundation User field type that allows multiple entries.
        UserMulti

    }

    public enum MembershipScope
    {
        // SharePoint list or users in Microsoft SharePoint Foundation 
        // site collection, including users in the local groups, not including guests
        SPWebAllUsers,

        // SharePoint list with CamlX which has all the users of an SPGroup from Microsoft SharePoint Foundation
        SPGroup,

        // SharePoint list or users in Microsoft SharePoint Foundation site collection, not including users in the local groups
        SPWebGroups,

        // Users in all Microsoft SharePoint Foundation groups to which the current user belongs
        // Valid only when used with ValueType="Integer".
        CurrentUserGroups,

        // SharePoint list or users in Microsoft SharePoint Foundation site collection, including guests
        SPWebUsers
    }

    /// <summary>
    /// Special date tokens for CAML date comparisons.
    /// </summary>
    public enum SpecialDateValue
    {
        /// <summary>
        /// Examples of offsets from Now: minus two months, zero, plus two months.
        /// </summary>
        Now, // Two months ago, Now, Two months from now.
        /// <summary>
        /// Examples of offsets from Month: previous month, first day of the current month, next
        /// month.
        /// </summary>
        Month, // Previous month, The first day of the current month, Next month.

        // Valid only when used with Type="DateTime". Specifies the current date and 
        // the date and time at midnight in a user's time zone with the time parameter offsets set at zero.
        Today
    }

    /// <summary>
    /// Each member's OperatorNodeName attribute holds the CAML element name written for it, which
    /// often differs from the member name (Equals becomes "Eq"). None maps to an empty name and
    /// marks that no operator is set.
    /// </summary>
    public enum OperatorType
    {
        // No operator, for internal control
        [OperatorNodeName("")]
        None,

        /// <summary>
        /// Matches text or choice values that start with the given string.
        /// </summary>
        [OperatorNodeName("BeginsWith")]
        BeginsWith,

        /// <summary>
        /// Matches text or choice values that contain the given string.
        /// </summary>
        [OperatorNodeName("Contains")]
        Contains,

        /// <summary>
        /// Matches items whose date range overlaps the given date.
        /// </summary>
        [OperatorNodeName("DateRangesOverlap")]
        DateRangesOverlap,

        // Equals
        [OperatorNodeName("Eq")]
        Equals,

        // Greater Than Or Equal To
        [OperatorNodeName("Geq")]
        GreaterThanOrEqualTo,

        // Greater Than
        [OperatorNodeName("Gt")]
        GreaterThan,

        /// <summary>
        /// Matches when the field value equals any value in a given set.
        /// </summary>
        [OperatorNodeName("In")]
        In,

        // Microsoft SharePoint Foundation. 
        // Valid only when used with Type="LookupMulti". 
        // Cannot be used with TargetField="WorkflowInstance". 
        // Evaluates to true if the value of the specified 
        // lookup field includes the specified item or value. 
        [OperatorNodeName("Includes")]
        Includes,

        /// <summary>
        /// Matches items where the field has a value.
        /// </summary>
        [OperatorNodeName("IsNotNull")]
        IsNotNull,

        /// <summary>
        /// Matches items where the field is empty.
        /// </summary>
        [OperatorNodeName("IsNull")]
        IsNull,

        // Less Than Or Equal To
        [OperatorNodeName("Leq")]
        LessThanOrEqualTo,

        // Less Than
        [OperatorNodeName("Lt")]
        LessThan,

        // Membership. Valid only when used with Type="UserMulti" and with TargetField="ListItem". 
        // Evaluates the user or group specified 
        // by the Value element of the field Where element. If the specified user or group 
        // is a member of the group specified in the Membership element, evaluates to True.
        [OperatorNodeName("Membership")]
        Memberhip,

        // Not equal to
        [OperatorNodeName("Neq")]
        NotEqualTo,

        // Logical NOT operation
        [OperatorNodeName("NotIncludes")]
        NotIncludes
    }
}
