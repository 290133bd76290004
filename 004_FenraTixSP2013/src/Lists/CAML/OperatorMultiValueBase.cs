using FenraTix.SP2013.Lists.CAML.ValueComponent;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// Shared base for operators whose CAML holds a Values element with several Value children; it
    /// parses that XML into an expression tree and renders it back.
    /// </summary>
    public abstract class OperatorMultiValueBase : OperatorBase
    {
        /// <summary>
        /// Constructor for OperatorMultiValueBase
        /// </summary>
        public OperatorMultiValueBase() : base() { }

        /// <summary>
        /// Overload Constructor for OperatorMultiValueBase to assign the parent QueryComponent and value
        /// </summary>
        /// <param name="queryComponent">Parent QueryComponent</param>
        /// <param name="value">Value to assign to CAML Value child element in a Multi Value format i.e. <Value/><Value/></param>
        protected OperatorMultiValueBase(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value) { }

        /// <summary>
        /// Interrogates an Expression Tree Element and populates self with data from that operator element.
        /// </summary>
        /// <param name="parentExpression">Expression to call the Method info object against</param>
        /// <param name="operatorElement">Expression Tree Operator Element we need to translate into a CAML Operator object</param>
        /// <param name="mi">MethodInfo object to the current Field Component Operator Method</param>
        /// <returns>Expression tree node that can be used to build the next layer of logic in the expression tree</returns>
        public override MethodCallExpression ParseOperatorElementIntoExpression(Expression parentExpression, XElement operatorElement, MethodInfo mi)
        {
            // The operator method is called with no arguments; the values are attached separately
            // by the Values call built in ParseCAMLElementIntoExpression.
            return Expression.Call(parentExpression, mi);
        }

        /// <summary>
        /// Parses a section of XML into a Field Expression
        /// </summary>
        /// <param name="el">XElement that represents the section of XML we are going to parse</param>
        /// <param name="pe">ParameterExpression that covers the dataset</param>
        /// <returns>Returns a node in an expression tree that represents the Field Expression</returns>
        public override MethodCallExpression ParseCAMLElementIntoExpression(XElement el, ParameterExpression pe)
        {
            if (el == null)
                throw new Exception("Element cannot be null");

            // Grab the FieldRef sub node as that determines our field data and whether or not we utilize "Look up ID"
            XElement fieldRef = el.Element("FieldRef");

            if (fieldRef == null)
                throw new Exception("FieldRef element must exist");
            
            ParameterExpression context = Expression.Parameter(pe.Type, pe.Name);
            // FieldRef must carry a Name attribute, or this line throws a NullReferenceException.
            string fieldName = fieldRef.Attribute("Name").Value;
            bool? useLookupId = null;
            if (fieldRef.Attribute("LookupId") != null)
            {
                // Convert.ToBoolean accepts only "True" or "False" in any case and throws
                // FormatException for other text.
                useLookupId = Convert.ToBoolean(fieldRef.Attribute("LookupId").Value);
            }
            //CAML Implementation - Custom extension On Field
            var operatorEntry = (from op in CAMLWriter.FieldComponentOperatorMethods
                        where op.Item1.GetType() == this.GetType()
                        select op).First();

            MethodCallExpression fieldCall = null;

            //CAML Implementation - Custom extension On Field
            if (useLookupId.HasValue)
            {
                // The two-argument Field overload is chosen only when LookupId was present, so the
                // rendered FieldRef keeps or omits the attribute to match.
                fieldCall = Expression.Call(context, "Field", null, Expression.Constant(fieldName), Expression.Constant(useLookupId.Value));
            }
            else
            {
                fieldCall = Expression.Call(context, "Field", null, Expression.Constant(fieldName));
            }

            //CAML Implementation - Append Operator component onto the field
	        MethodCallExpression operatorCall = Expression.Call(fieldCall, operatorEntry.Item2);

            XElement valuesElement = el.Element("Values");
            string valueTypeName = "";
            FieldTypeValue dataType = FieldTypeValue.None; //set default enumerable value as None
            // The Values element must exist, since valuesElement is not null-checked here. An empty Values
            // list leaves canCast true and passes an empty DateTime sequence.
            var valueElements = valuesElement.Elements("Value");
            var values = new List<object>();            
            bool canCast = true;
            bool includeTime = false;

            //parse out items in the <Value></Value> node
            foreach (XElement valueElement in valueElements)
            {
                XAttribute includeTimeValueAttribute = valueElement.Attribute("IncludeTimeValue");
                if (includeTimeValueAttribute != null)
                    includeTime = Convert.ToBoolean(includeTimeValueAttribute.Value);
                DateTime date = DateTime.MinValue;

                // Each Value needs a Type attribute naming a FieldTypeValue member exactly, or
                // Enum.Parse throws. Only the last Value's type reaches the Values call.
                valueTypeName = valueElement.Attribute("Type").Value;
                dataType = (FieldTypeValue)Enum.Parse(typeof(FieldTypeValue), valueTypeName);
                // A DateTime value's own text is read as a date (ISO 8601, kept in its own zone).
                if (dataType == FieldTypeValue.DateTime)
                    DateTime.TryParse(valueElement.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out date);

                XElement valueChild = valueElement.Elements().FirstOrDefault();
                
                // A value with no child element stays as raw text and turns casting off, unless it
                // holds a parsed date.
                if (valueChild == null )
                {
                    if (date == DateTime.MinValue)
                    {
                        //Utilize the original value vs the converted value
                        values.Add(valueElement.Value);
                        canCast = false;
                    } else
                    {
                        //Contains converted data so it cannot cast
                        values.Add(date);
                    }                    
                }
                else if (valueChild.Name == "Now" || valueChild.Name == "Month" || valueChild.Name == "Today")
                {
                    // Special dates become value components resolved later, so the list can no
                    // longer be cast to DateTime.
                    canCast = false;
                    int offset = 0;
                    XAttribute offsetAtt = valueChild.Attribute("OffsetDays") ?? valueChild.Attribute("Offset");
                    if (offsetAtt != null)
                    {
                        // OffsetDays, or Offset where a query spells it so; a missing or unparsable
                        // one leaves 0, and only Today uses it.
                        int.TryParse(offsetAtt.Value, out offset);
                    }

                    SpecialDateValue specialDate = (SpecialDateValue)Enum.Parse(typeof(SpecialDateValue), valueChild.Name.LocalName);
                    if (specialDate == SpecialDateValue.Month)
                        values.Add(new ValueComponentMonth(qc, operatorEntry.Item3));
                    else if (specialDate == SpecialDateValue.Now)
                        values.Add(new ValueComponentNow(qc, operatorEntry.Item3));
                    else if (specialDate == SpecialDateValue.Today)
                        values.Add(new ValueComponentToday(qc, operatorEntry.Item3) { Offset = offset });
                }
                else if (valueChild.Name == "UserID") //If a user UserID tag is found then it is treated as a string
                {
                    canCast = false;
                    values.Add(new ValueComponentUserID(qc, operatorEntry.Item3));
                }
                else if (valueChild.Name == "ListProperty")
                {
                    //SHOULD LOOK LIKE:
                    //< Value Type = "ListProperty" >
                    //  < ListProperty Name = "ID" > 4 </ListProperty >
                    //</ Value >
                    canCast = false;
                    ListPropertyValue listProperty = ListPropertyValue.ParseFromXML(valueChild);
                    values.Add(listProperty);
                }
            }
            MethodCallExpression valuesCall = null;
            // canCast is still true only when no branch cleared it, so every collected item is a
            // DateTime and Cast<DateTime> cannot fail; the dates keep the IncludeTimeValue read. A
            // child element that matches no branch adds nothing.
            if (canCast)
                valuesCall = Expression.Call(operatorCall, "Values", null, Expression.Constant(dataType), Expression.Constant(values.Cast<DateTime>()), Expression.Constant(includeTime)); //build thr Values node
            else
                valuesCall = Expression.Call(operatorCall, "Values", null, Expression.Constant(dataType), Expression.Constant(values.ToArray())); //build thr Values node
            return valuesCall;
        }

        /// <summary>
        /// Builds a CAML Query fragment based on the internal state of the Operator
        /// </summary>
        /// <returns>Returns a CAML Query fragment based on the state of this object</returns>
        public override string BuildQueryComponent(FieldComponentBase fieldComponent)
        {
            StringBuilder sb = new StringBuilder();           
            sb.AppendFormat("<{0}>", this.NodeName);
            // LookupId is written in upper case, such as TRUE, and is omitted entirely when
            // UseLookupId has no value.
            sb.AppendFormat("<FieldRef{1} Name=\"{0}\" />", fieldComponent.Field, !fieldComponent.UseLookupId.HasValue ? "" : " LookupId=\"" + fieldComponent.UseLookupId.Value.ToString().ToUpper() + "\"");
            base.Value.Field.Value.Render(sb);
            sb.AppendFormat("</{0}>", this.NodeName);
            return sb.ToString();
        }
    }
}
