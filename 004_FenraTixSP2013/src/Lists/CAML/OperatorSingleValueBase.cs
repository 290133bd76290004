using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;

using System.Linq.Expressions;

using System.Reflection;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// Base class for CAML operators that return a bool value
    /// sucn as Eq or BeginsWith
    /// </summary>
    public abstract class OperatorSingleValueBase : OperatorBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        public OperatorSingleValueBase() 
        {

        }

        /// <summary>
        /// argument constructor that takes the query component and the value
        /// </summary>
        /// <param name="queryComponent">generic query component object</param>
        /// <param name="value">value</param>
        protected OperatorSingleValueBase(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value)
	    {
	    }

        /// <summary>
        /// Parses the element.
        /// </summary>
        /// <param name="el">The element.</param>
        /// <param name="pe">The pe.</param>
        /// <returns></returns>
        public override MethodCallExpression ParseCAMLElementIntoExpression(XElement el, ParameterExpression pe)
        {
            if (el == null)
            {
                throw new Exception("Element cannot be null");

            }

            XElement fieldRef = el.Element("FieldRef");

            if (fieldRef == null)
            {
                throw new Exception("FieldRef element must exist");

            }

            // Creates a new parameter with the same type and name as pe. It is a distinct object
            // from pe.
            ParameterExpression context = Expression.Parameter(pe.Type, pe.Name);

            // Throws NullReferenceException if FieldRef has no Name attribute.
            string fieldName = fieldRef.Attribute("Name").Value;
            bool? useLookup = null;

            if (fieldRef.Attribute("LookupId") != null)
            {
                // Convert.ToBoolean ignores case for "true"/"false" and throws FormatException for
                // any other text.
                useLookup = Convert.ToBoolean(fieldRef.Attribute("LookupId").Value);
            }

            // Finds the operator method registered for this concrete operator type. First throws
            // InvalidOperationException if no entry matches.
            Tuple<OperatorBase, MethodInfo, FieldComponentBase> operatorEntry = CAMLWriter.FieldComponentOperatorMethods.First(p => p.Item1.GetType() == this.GetType());

            MethodCallExpression fieldCall = null;

            // Passes the flag only when LookupId was present, so the one-argument Field overload
            // is called otherwise. Expression.Call binds by name and argument types.
            if (useLookup.HasValue)
            {
                fieldCall = Expression.Call(context, "Field", null, Expression.Constant(fieldName), Expression.Constant(useLookup.Value));
            }
            else
            {
                fieldCall = Expression.Call(context, "Field", null, Expression.Constant(fieldName));
            }


            // Chains the operator method onto the result of Field(...).
            MethodCallExpression methodExpression = ParseOperatorElementIntoExpression(fieldCall, el, operatorEntry.Item2);

            // hnadle the value if we need one
            if (operatorEntry.Item2.ReturnParameter.ParameterType.IsSubclassOf(typeof(ValueContinueBase)))
            {
                // get the value element from which we will parse the value
                XElement valueEl = el.Element("Value");

                // rebuild the method based on the value 
                MethodCallExpression methodWithValue = OperatorBase.ParseSingleValueNode(methodExpression, valueEl);

                // Only operators whose method returns a ValueContinueBase subtype get their Value
                // element parsed.
                return methodWithValue;

            }

            return methodExpression;

        }

        #region methods

        /// <summary>
        /// Parses the operator element into expression.
        /// </summary>
        /// <param name="parentExpression">The parent expression.</param>
        /// <param name="operatorElement">The operator element.</param>
        /// <param name="mi">The mi.</param>
        /// <returns></returns>
        public override MethodCallExpression ParseOperatorElementIntoExpression(Expression parentExpression, System.Xml.Linq.XElement operatorElement, MethodInfo mi)
        {
            return Expression.Call(parentExpression, mi);

        }

        /// <summary>
        /// Builds the query component. This method only renders the Eq, IsNull, StartsWith... element
        /// It is up to the external method to render the field reference and the Value element
        /// That is becuase further processing may be needed
        /// </summary>
        /// <param name="fieldComponent">Generic query component object</param>
        /// <returns>Query element for just the operator</returns>
        public override string BuildQueryComponent(FieldComponentBase fieldComponent)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<{0}>", this.NodeName);
            // Writes LookupId before Name, e.g. <FieldRef LookupId="TRUE" Name="Title" />. ToUpper
            // turns "True" into "TRUE", which Convert.ToBoolean reads back when parsing.
            sb.AppendFormat("<FieldRef{1} Name=\"{0}\" />", fieldComponent.Field, fieldComponent.UseLookupId == null ? "" : " LookupId=\"" + fieldComponent.UseLookupId.Value.ToString().ToUpper() + "\"");
            // The value is rendered inside the operator element, after FieldRef.
            this.Value.Field.Value.Render(sb);
            sb.AppendFormat("</{0}>", this.NodeName);
            return sb.ToString();
        }


        #endregion
    }
}
