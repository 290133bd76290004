/*
 * Handles the CAML Membership operator in both directions. Parsing reads the Type attribute of a
 * Membership element into a MembershipScope. It then builds a call to the matched method, with
 * that scope as a constant argument. Rendering writes the scope back as the Type attribute, around
 * a FieldRef for the field. Both switches map the same five strings to the same five scopes, so a
 * parsed scope renders back to the string it came from.
 */
namespace FenraTix.SP2013.Lists.CAML
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Text;
    using System.Xml.Linq;

    public class OperatorMembership : OperatorSingleValueBase
    {
        public OperatorMembership() { }

        public OperatorMembership(MembershipScope scope, QueryComponent queryComponent, ValueContinueBase value)
            : base(queryComponent, value)
        {
            this.Scope = scope;
        }

        public override MethodCallExpression ParseOperatorElementIntoExpression(Expression parentExpression, XElement operatorElement, MethodInfo mi)
        {
            XAttribute attr = operatorElement.Attribute("Type");
            
            // Parsing stops with an exception if Type is missing or matches none of the five
            // strings; matching is case-sensitive, so "spgroup" is rejected.
            if (attr == null)
            {
                throw new Exception("Membership Type is required");
            }

            switch (attr.Value)
            {
                case "CurrentUserGroups":
                    this.Scope = MembershipScope.CurrentUserGroups;
                    break;
                case "SPGroup":
                    this.Scope = MembershipScope.SPGroup;
                    break;
                case "SPWeb.AllUsers":
                    this.Scope = MembershipScope.SPWebAllUsers;
                    break;
                case "SPWeb.Groups":
                    this.Scope = MembershipScope.SPWebGroups;
                    break;
                case "SPWeb.Users":
                    this.Scope = MembershipScope.SPWebUsers;
                    break;

                default:
                    throw new Exception("Memership scope is invalid");
            }

            // Builds a call to the method named by mi on the parent expression with the scope as
            // its one argument, for example Membership(MembershipScope.SPGroup).
            return Expression.Call(parentExpression, mi.Name, null, Expression.Constant(this.Scope));
        }

        public MembershipScope Scope { get; set; }

        public override OperatorType Operator
        {
            get
            {
                return OperatorType.Memberhip;
            }
        }

        public override string BuildQueryComponent(FieldComponentBase fieldComponent)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<Membership Type=\"");
            // A scope outside the five cases appends nothing, giving Type="".
            switch (this.Scope)
            {
                case MembershipScope.CurrentUserGroups:
                    sb.Append("CurrentUserGroups");
                    break;
                case MembershipScope.SPGroup:
                    sb.Append("SPGroup");
                    break;
                case MembershipScope.SPWebAllUsers:
                    sb.Append("SPWeb.AllUsers");
                    break;
                case MembershipScope.SPWebGroups:
                    sb.Append("SPWeb.Groups");
                    break;
                case MembershipScope.SPWebUsers:
                    sb.Append("SPWeb.Users");
                    break;
            }
            sb.Append("\">");

            sb.AppendFormat("<FieldRef Name=\"{0}\" />", fieldComponent.Field);

            // The opening tag is written literally as Membership, while the closing tag comes from
            // NodeName, which is defined outside this class.
            sb.AppendFormat("</{0}>", NodeName);

            return sb.ToString();
        }
    }
}
