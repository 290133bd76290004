using FenraTix.SP2013.Lists.CAML.ValueComponent;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using FieldTypeValue = FenraTix.SP2013.Lists.CAML.FTV;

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
            XElement FieldRef = el.Element("FieldRef");

            if (FieldRef == null)
                throw new Exception("FieldRef element must exist");
            
            ParameterExpression p = Expression.Parameter(pe.Type, pe.Name);
            // FieldRef must carry a Name attribute, or this line throws a NullReferenceException.
            string fieldname = FieldRef.Attribute("Name").Value;
            bool? LookupId = null;
            if (FieldRef.Attribute("LookupId") != null)
            {
                // Convert.ToBoolean accepts only "True" or "False" in any case and throws
                // FormatException for other text.
                LookupId = Convert.ToBoolean(FieldRef.Attribute("LookupId").Value);
            }
            //CAML Implementation - Custom extension On Field
            var qCAML = (from op in CAMLWriter.FieldComponentOperatorMethods
                        where op.Item1.GetType() == this.GetType()
                        select op).First();

            MethodCallExpression fe = null;

            //CAML Implementation - Custom extension On Field
            if (LookupId.HasValue)
            {
                // The two-argument Field overload is chosen only when LookupId was present, so the
                // rendered FieldRef keeps or omits the attribute to match.
                fe = Expression.Call((Expression)p, "Field", null, Expression.Constant(fieldname), Expression.Constant(LookupId.Value));
            }
            else
            {
                fe = Expression.Call((Expression)p, "Field", null, Expression.Constant(fieldname));
            }

            //CAML Implementation - Append Operator component onto the field
	        MethodCallExpression TrueEq = Expression.Call(fe, qCAML.Item2);

            XElement Value = el.Element("Values");
            string attribvalue = "";
            FieldTypeValue dataType = FieldTypeValue.None; //set default enumerable value as None
            // The Values element must exist, since Value is not null-checked here. An empty Values
            // list leaves cancast true and passes an empty DateTime sequence.
            var ValueComponents = Value.Elements("Value");
            var csparams = new List<object>();            
            bool cancast = true;
            bool includeTime = false;

            //parse out items in the <Value></Value> node
            foreach (XElement vc in ValueComponents)
            {
                XAttribute IncludeTimeValue = vc.Attribute("IncludeTimeValue");
                if (IncludeTimeValue != null)
                    includeTime = Convert.ToBoolean(IncludeTimeValue.Value);
                DateTime d = DateTime.MinValue;

                // Each Value needs a Type attribute naming a FieldTypeValue member exactly, or
                // Enum.Parse throws. Only the last Value's type reaches the Values call.
                attribvalue = vc.Attribute("Type").Value;
                dataType = (FieldTypeValue)Enum.Parse(typeof(FieldTypeValue), attribvalue);
                // A DateTime value's own text is read as a date (ISO 8601, kept in its own zone).
                if (dataType == FieldTypeValue.DateTime)
                    DateTime.TryParse(vc.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out d);

                XElement ValueChild = vc.Elements().FirstOrDefault();
                
                // A value with no child element stays as raw text and turns casting off, unless it
                // holds a parsed date.
                if (ValueChild == null )
                {
                    if (d == DateTime.MinValue)
                    {
                        //Utilize the original value vs the converted value
                        csparams.Add(vc.Value);
                        cancast = false;
                    } else
                    {
                        //Contains converted data so it cannot cast
                        csparams.Add(d);
                    }                    
                }
                else if (ValueChild.Name == "Now" || ValueChild.Name == "Month" || ValueChild.Name == "Today")
                {
                    // Special dates become value components resolved later, so the list can no
                    // longer be cast to DateTime.
                    cancast = false;
                    int offset = 0;
                    XAttribute offsetAtt = ValueChild.Attribute("OffsetDays") ?? ValueChild.Attribute("Offset");
                    if (offsetAtt != null)
                    {
                        // OffsetDays, or Offset where a query spells it so; a missing or unparsable
                        // one leaves 0, and only Today uses it.
                        int.TryParse(offsetAtt.Value, out offset);
                    }

                    SpecialDateValue sdvtype = (SpecialDateValue)Enum.Parse(typeof(SpecialDateValue), ValueChild.Name.LocalName);
                    if (sdvtype == SpecialDateValue.Month)
                        csparams.Add(new ValueComponentMonth(qc, (FieldComponentBase)qCAML.Item3));
                    else if (sdvtype == SpecialDateValue.Now)
                        csparams.Add(new ValueComponentNow(qc, (FieldComponentBase)qCAML.Item3));
                    else if (sdvtype == SpecialDateValue.Today)
                        csparams.Add(new ValueComponentToday(qc, (FieldComponentBase)qCAML.Item3) { Offset = offset });
                }
                else if (ValueChild.Name == "UserID") //If a user UserID tag is found then it is treated as a string
                {
                    cancast = false;
                    csparams.Add(new ValueComponentUserID(qc, (FieldComponentBase)qCAML.Item3));
                }
                else if (ValueChild.Name == "ListProperty")
                {
                    //SHOULD LOOK LIKE:
                    //< Value Type = "ListProperty" >
                    //  < ListProperty Name = "ID" > 4 </ListProperty >
                    //</ Value >
                    cancast = false;
                    ListPropertyValue listProperty = ListPropertyValue.ParseFromXML(ValueChild);
                    csparams.Add(listProperty);
                }
            }
            MethodCallExpression ret = null;
            // cancast is still true only when no branch cleared it, so every collected item is a
            // DateTime and Cast<DateTime> cannot fail; the dates keep the IncludeTimeValue read. A
            // child element that matches no branch adds nothing.
            if (cancast)
                ret = Expression.Call(TrueEq, "Values", null, Expression.Constant(dataType), Expression.Constant(csparams.Cast<DateTime>()), Expression.Constant(includeTime)); //build thr Values node
            else
                ret = Expression.Call(TrueEq, "Values", null, Expression.Constant(dataType), Expression.Constant(csparams.ToArray())); //build thr Values node
            return ret;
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
