using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// Reads and writes a CAML query: its Where (predicates joined with And / Or), OrderBy and
    /// GroupBy. A Where is built through Field(...), an operator method and Value(...), joined
    /// with &amp;&amp; and ||; Parse turns the CAML into the same calls.
    /// </summary>
    public class CAMLWriter
    {
        /// <summary>
        /// One entry for each builder method that carries OperatorMethodCall: an instance of its
        /// operator, the method, and a component of the type that declares it.
        /// </summary>
        public static readonly IEnumerable<Tuple<OperatorBase, MethodInfo, FieldComponentBase>> FieldComponentOperatorMethods =
            (from type in new[] { typeof(FieldComponent), typeof(MultiFieldComponent) }
             from method in type.GetMethods()
             let attribute = method.GetCustomAttribute<OperatorMethodCallAttribute>()
             where attribute != null
             select Tuple.Create((OperatorBase)Activator.CreateInstance(attribute.OperatorType), method, (FieldComponentBase)Activator.CreateInstance(type))).ToList();

        private QueryComponent where;

        /// <summary>
        /// The predicate whose field the last Field or Fields call made.
        /// </summary>
        private QueryComponent current;

        private List<string> groupByFields = new List<string>();

        public CAMLWriter()
        {
            this.OrderByFields = new List<KeyValuePair<string, bool>>();
        }

        /// <summary>
        /// The sort fields: the field's internal name and whether it sorts ascending.
        /// </summary>
        public List<KeyValuePair<string, bool>> OrderByFields { get; private set; }

        /// <summary>
        /// The OrderBy's Override attribute.
        /// </summary>
        public bool Override { get; set; }

        /// <summary>
        /// The OrderBy's UseIndexForOrderBy attribute.
        /// </summary>
        public bool UseIndexForOrderBy { get; set; }

        /// <summary>
        /// The internal names of the fields the Where uses, each once.
        /// </summary>
        public List<string> FieldsInQuery
        {
            get
            {
                List<string> fields = new List<string>();
                AddFields(this.where, fields);
                return fields;
            }
        }

        #region Builder

        /// <summary>
        /// Starts a predicate on a field.
        /// </summary>
        public FieldComponent Field(string internalFieldName)
        {
            return new FieldComponent(NewPredicate(), internalFieldName);
        }

        /// <summary>
        /// Starts a predicate on a lookup field, comparing its lookup id or its value.
        /// </summary>
        public FieldComponent Field(string internalFieldName, bool valueIsLookupId)
        {
            return new FieldComponent(NewPredicate(), internalFieldName, valueIsLookupId);
        }

        /// <summary>
        /// Starts a predicate on several fields (DateRangesOverlap).
        /// </summary>
        public MultiFieldComponent Fields(params string[] internalFieldNames)
        {
            return new MultiFieldComponent(NewPredicate(), internalFieldNames);
        }

        /// <summary>
        /// Sets the Where: predicates built on the parameter, joined with &amp;&amp; (And) and || (Or).
        /// </summary>
        public CAMLWriter Where(Expression<Func<CAMLWriter, bool>> where)
        {
            this.where = Build(where.Body);
            return this;
        }

        /// <summary>
        /// Adds a field to group by; the continuer adds more.
        /// </summary>
        public GroupByFieldContinuer GroupBy(string internalFieldName)
        {
            return new GroupByFieldContinuer(this).Field(internalFieldName);
        }

        internal void AddGroupByField(string internalFieldName)
        {
            this.groupByFields.Add(internalFieldName);
        }

        #endregion

        #region Parse

        /// <summary>
        /// Parses a query as a view stores it (Where, OrderBy and GroupBy elements with no root),
        /// or one inside a Query element.
        /// </summary>
        public static CAMLWriter Parse(string query)
        {
            XElement root = XElement.Parse("<" + CAMLConstants.NodeNames.Query + ">" + query + "</" + CAMLConstants.NodeNames.Query + ">");
            root = root.Element(CAMLConstants.NodeNames.Query) ?? root;
            CAMLWriter cw = new CAMLWriter();

            XElement where = root.Element(CAMLConstants.NodeNames.Where);
            if (where != null && where.HasElements)
                cw.where = cw.Build(ParseNode(where.Elements().First(), Expression.Parameter(typeof(CAMLWriter), "cw")));

            XElement orderBy = root.Element(CAMLConstants.NodeNames.OrderBy);
            if (orderBy != null)
            {
                cw.Override = IsTrue(orderBy.Attribute(CAMLConstants.Attributes.Override), false);
                cw.UseIndexForOrderBy = IsTrue(orderBy.Attribute(CAMLConstants.Attributes.UseIndexForOrderBy), false);
                foreach (XElement fieldRef in orderBy.Elements(CAMLConstants.NodeNames.FieldRef))
                    cw.OrderByFields.Add(new KeyValuePair<string, bool>(fieldRef.Attribute(CAMLConstants.Attributes.Name).Value, IsTrue(fieldRef.Attribute(CAMLConstants.Attributes.Ascending), true)));
            }

            XElement groupBy = root.Element(CAMLConstants.NodeNames.GroupBy);
            if (groupBy != null)
            {
                foreach (XElement fieldRef in groupBy.Elements(CAMLConstants.NodeNames.FieldRef))
                    cw.AddGroupByField(fieldRef.Attribute(CAMLConstants.Attributes.Name).Value);
            }
            return cw;
        }

        /// <summary>
        /// And / Or become &amp;&amp; / || over their children; any other element is parsed by a new
        /// instance of the operator whose node name it has.
        /// </summary>
        private static Expression ParseNode(XElement el, ParameterExpression pe)
        {
            JoinType join;
            if (Enum.TryParse(el.Name.LocalName, out join))
            {
                Expression joined = null;
                foreach (XElement child in el.Elements())
                {
                    Expression part = ParseNode(child, pe);
                    joined = joined == null ? part : join == JoinType.And ? Expression.AndAlso(joined, part) : Expression.OrElse(joined, part);
                }
                return joined;
            }

            // First throws InvalidOperationException for an element that names no operator.
            Type operatorType = FieldComponentOperatorMethods.First(p => p.Item1.NodeName == el.Name.LocalName).Item1.GetType();
            // A query component is given where the operator takes one, since the multi-value
            // parser hangs its special values on it.
            OperatorBase op = (OperatorBase)(operatorType.GetConstructor(new[] { typeof(QueryComponent), typeof(ValueContinueBase) }) == null
                ? Activator.CreateInstance(operatorType)
                : Activator.CreateInstance(operatorType, new QueryComponent(), null));
            return op.ParseCAMLElementIntoExpression(el, pe);
        }

        private static bool IsTrue(XAttribute attribute, bool absent)
        {
            return attribute == null ? absent : Convert.ToBoolean(attribute.Value);
        }

        #endregion

        #region Render

        /// <summary>
        /// The Where, OrderBy (when it has fields) and GroupBy elements, inside a Query element
        /// when asked.
        /// </summary>
        public string ToCAMLQuery(bool includeQueryElement)
        {
            StringBuilder sb = new StringBuilder();
            if (this.where != null)
                sb.AppendFormat("<{0}>{1}</{0}>", CAMLConstants.NodeNames.Where, this.where);

            if (this.OrderByFields.Count > 0)
            {
                sb.Append("<" + CAMLConstants.NodeNames.OrderBy);
                if (this.Override)
                    sb.AppendFormat(" {0}=\"TRUE\"", CAMLConstants.Attributes.Override);
                if (this.UseIndexForOrderBy)
                    sb.AppendFormat(" {0}=\"TRUE\"", CAMLConstants.Attributes.UseIndexForOrderBy);
                sb.Append(">");
                foreach (KeyValuePair<string, bool> field in this.OrderByFields)
                    AppendFieldRef(sb, field.Key, field.Value ? "" : " " + CAMLConstants.Attributes.Ascending + "=\"FALSE\"");
                sb.AppendFormat("</{0}>", CAMLConstants.NodeNames.OrderBy);
            }

            if (this.groupByFields.Count > 0)
            {
                sb.AppendFormat("<{0}>", CAMLConstants.NodeNames.GroupBy);
                foreach (string field in this.groupByFields)
                    AppendFieldRef(sb, field, "");
                sb.AppendFormat("</{0}>", CAMLConstants.NodeNames.GroupBy);
            }

            return includeQueryElement ? string.Format("<{0}>{1}</{0}>", CAMLConstants.NodeNames.Query, sb) : sb.ToString();
        }

        private static void AppendFieldRef(StringBuilder sb, string name, string attributes)
        {
            sb.AppendFormat("<{0} {1}=\"{2}\"{3} />", CAMLConstants.NodeNames.FieldRef, CAMLConstants.Attributes.Name, name, attributes);
        }

        #endregion

        #region Helpers

        private QueryComponent NewPredicate()
        {
            this.current = new QueryComponent();
            return this.current;
        }

        /// <summary>
        /// &amp;&amp; and || become joins; any other expression is a predicate, run against this
        /// writer with the parameter its call chain starts from.
        /// </summary>
        private QueryComponent Build(Expression e)
        {
            if (e.NodeType == ExpressionType.AndAlso || e.NodeType == ExpressionType.OrElse)
            {
                BinaryExpression join = (BinaryExpression)e;
                return new QueryComponent
                {
                    JoinType = e.NodeType == ExpressionType.AndAlso ? JoinType.And : JoinType.Or,
                    Parts = new[] { Build(join.Left), Build(join.Right) }
                };
            }

            Expression start = e;
            while (start is MethodCallExpression)
                start = ((MethodCallExpression)start).Object;
            Expression.Lambda<Func<CAMLWriter, bool>>(e, (ParameterExpression)start).Compile()(this);
            return this.current;
        }

        private static void AddFields(QueryComponent component, List<string> fields)
        {
            if (component == null)
                return;

            if (component.Parts != null)
            {
                foreach (QueryComponent part in component.Parts)
                    AddFields(part, fields);
                return;
            }

            foreach (string name in component.QueryField.Field.Split(new[] { FieldComponentBase.MULTI_FIELD_NAME_SEPERATOR }, StringSplitOptions.None))
            {
                if (!fields.Contains(name))
                    fields.Add(name);
            }
        }

        #endregion
    }
}
