using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml.Linq;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// DateRangesOverlap: one FieldRef for each field of the multi-field component (start, end,
    /// recurrence id), then the date value to test against.
    /// </summary>
    public class OperatorDateRangesOverlap : OperatorSingleValueBase
    {
        public OperatorDateRangesOverlap() { }

        public OperatorDateRangesOverlap(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value) { }

        public override OperatorType Operator
        {
            get { return OperatorType.DateRangesOverlap; }
        }

        /// <summary>
        /// Builds Fields(names).DateRangesOverlap().Value(...) from the element.
        /// </summary>
        public override MethodCallExpression ParseCAMLElementIntoExpression(XElement el, ParameterExpression pe)
        {
            if (el == null)
                throw new Exception("Element cannot be null");

            // Throws NullReferenceException if a FieldRef has no Name attribute.
            string[] fieldNames = el.Elements("FieldRef").Select(f => f.Attribute("Name").Value).ToArray();
            if (fieldNames.Length == 0)
                throw new Exception("FieldRef element must exist");

            // Build compiles each predicate with whatever parameter its chain starts from, so this
            // new parameter still works even though it is not pe itself.
            ParameterExpression context = Expression.Parameter(pe.Type, pe.Name);
            // The array fills Fields' params argument directly, one entry per FieldRef, in
            // document order.
            MethodCallExpression fields = Expression.Call(context, "Fields", null, Expression.Constant(fieldNames));
            // Uses the builder method declared for this operator. First throws
            // InvalidOperationException if none carries it.
            MethodCallExpression method = ParseOperatorElementIntoExpression(fields, el, CAMLWriter.FieldComponentOperatorMethods.First(p => p.Item1.GetType() == this.GetType()).Item2);

            return OperatorBase.ParseSingleValueNode(method, el.Element("Value"));
        }

        public override string BuildQueryComponent(FieldComponentBase fieldComponent)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<{0}>", this.NodeName);
            // One FieldRef per name, in the order the names were given to Fields.
            foreach (string name in fieldComponent.Field.Split(new[] { FieldComponentBase.MULTI_FIELD_NAME_SEPERATOR }, StringSplitOptions.None))
                sb.AppendFormat("<FieldRef Name=\"{0}\" />", name);
            // The value component set by the chain writes the Value element, such as the Month or
            // Today forms.
            this.Value.Field.Value.Render(sb);
            sb.AppendFormat("</{0}>", this.NodeName);
            return sb.ToString();
        }
    }
}
