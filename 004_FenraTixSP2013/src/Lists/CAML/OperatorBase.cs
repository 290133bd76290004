/*
 * Turns CAML XML fragments into expression-tree calls and ties each operator to the query
 * component it belongs to. Subclasses name the operator kind and do the parsing and building. The
 * protected constructor registers the operator on its query component. NodeName finds the
 * operator's CAML element name once through an attribute on the enum member. ParseSingleValueNode
 * reads one value element and emits a call to a method named Value or ValueUserID on the given
 * parent expression, picking the arguments from the element's type, text and child element.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;
using System.Xml.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

namespace FenraTix.SP2013.Lists.CAML
{
    public abstract class OperatorBase
    {
        /// <summary>
        /// Null until NodeName first looks the name up, then the cached result.
        /// </summary>
        private string nodeName = null;

        protected QueryComponent qc;

        public abstract OperatorType Operator { get; }

        public abstract MethodCallExpression ParseCAMLElementIntoExpression(XElement el, ParameterExpression pe);

        public abstract string BuildQueryComponent(FieldComponentBase fieldComponent);

        public abstract MethodCallExpression ParseOperatorElementIntoExpression(Expression parentExpression, XElement operatorElement, MethodInfo mi);

        /// <summary>
        /// Leaves qc and Value null; NodeName still works because it needs only Operator.
        /// </summary>
        public OperatorBase()
        {
            
        }

        /// <summary>
        /// Links both ways, so the query component sees this operator; a null queryComponent throws
        /// at the assignment below.
        /// </summary>
        protected OperatorBase(QueryComponent queryComponent, ValueContinueBase value)
        {
            qc = queryComponent;
            qc.Operator = this;
            Value = value;
        }

        public ValueContinueBase Value { get; set; }

        public string NodeName
        {
            get
            {
                // The name is looked up once and cached. Every OperatorType member must carry
                // OperatorNodeNameAttribute, or reading attribute fails.
                if (nodeName == null)
                {
                    // The enum value's name selects its static field, so an undefined or combined
                    // value, whose ToString gives a number, finds no field and fails.
                    FieldInfo field = Operator.GetType().GetField(Operator.ToString());
                    OperatorNodeNameAttribute attribute = field.GetCustomAttribute<OperatorNodeNameAttribute>();
                    nodeName = attribute.NodeName;
                }
                return nodeName;
            }
        }

        /// <summary>
        /// The Value overload is chosen by content: plain text, a parsed date with or without
        /// IncludeTimeValue, a special date with an offset, a user ID or a list property. A child
        /// element with any other name returns null.
        /// </summary>
        public static MethodCallExpression ParseSingleValueNode(Expression parentExpression, XElement valueElement)
        {
            MethodCallExpression valueCall = null;

            XElement subValueElement = valueElement.Elements().FirstOrDefault();

            // A missing Type attribute, or one that does not name a FieldTypeValue member, throws here.
            string valueType = valueElement.Attribute("Type").Value;
            FieldTypeValue typeOfValue = (FieldTypeValue)Enum.Parse(typeof(FieldTypeValue), valueType);
            bool? includeTimeValue = null;
            XAttribute includeTimeValueAttribute = valueElement.Attribute("IncludeTimeValue");

            if (includeTimeValueAttribute != null)
                includeTimeValue = Convert.ToBoolean(includeTimeValueAttribute.Value);
            DateTime dateValue = DateTime.MinValue;
            // A DateTime value's text is read as a date (ISO 8601, kept in its own zone); other
            // types stay text.
            if (typeOfValue == FieldTypeValue.DateTime)
                DateTime.TryParse(valueElement.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dateValue);
            if (subValueElement == null)
            {
                // Non-DateTime types, and DateTime text that fails to parse, leave dateValue at
                // MinValue and pass the raw text instead.
                if (dateValue == DateTime.MinValue)
                {
                    valueCall = Expression.Call(parentExpression, "Value", null, Expression.Constant(typeOfValue), Expression.Constant(valueElement.Value));
                }
                else if (includeTimeValue != null)
                {
                    // Only a present IncludeTimeValue attribute selects the three-argument date
                    // overload.
                    valueCall = Expression.Call(parentExpression, "Value", null, Expression.Constant(typeOfValue), Expression.Constant(dateValue), Expression.Constant(includeTimeValue.Value));
                }
                else
                {
                    valueCall = Expression.Call(parentExpression, "Value", null, Expression.Constant(typeOfValue), Expression.Constant(dateValue));
                }
            }
            else if (subValueElement.Name == "Now" || subValueElement.Name == "Month" || subValueElement.Name == "Today")
            {
                // The offset is read from OffsetDays, or Offset where a query spells it so; a missing
                // or non-numeric one leaves it at 0.
                int offset = 0;
                XAttribute offsetAtt = subValueElement.Attribute("OffsetDays") ?? subValueElement.Attribute("Offset");
                if (offsetAtt != null)
                    int.TryParse(offsetAtt.Value, out offset);
                // The element's local name must equal a SpecialDateValue member, as Now, Month and
                // Today are expected to.
                SpecialDateValue value = (SpecialDateValue)Enum.Parse(typeof(SpecialDateValue), subValueElement.Name.LocalName);
                valueCall = Expression.Call(parentExpression, "Value", null, Expression.Constant(value), Expression.Constant(offset));
            }
            else if (subValueElement.Name == "UserID")
            {
                valueCall = Expression.Call(parentExpression, "ValueUserID", null);
            }
            else if (subValueElement.Name == "ListProperty")
            {
                ListPropertyValue propValue = ListPropertyValue.ParseFromXML(subValueElement);
                valueCall = Expression.Call(parentExpression, "Value", null, Expression.Constant(propValue), Expression.Constant(false), Expression.Constant(false), Expression.Constant(false));
            }
            return valueCall;
        }
    }
}
