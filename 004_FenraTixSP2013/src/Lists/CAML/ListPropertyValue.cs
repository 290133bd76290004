using System;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Linq;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// Used when a ValueComponentBase item references a list property.
    /// </summary>
    public class ListPropertyValue : ValueComponentBase
    {
        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the <see cref="ListPropertyValue"/> class.
        /// </summary>
        /// <param name="select">The name of the property to query for.</param>
        public ListPropertyValue(string select) : base(null, null, FieldTypeValue.None)
        {
            // The public constructor does not validate select. Null or blank is accepted here and
            // reaches Render unchanged.
            this.Select = select;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListPropertyValue"/> class.
        /// </summary>
        /// <param name="select">The name of the property to query for.</param>
        /// <param name="queryComponent">The CAML query component.</param>
        /// <param name="field">The list field being used.</param>
        /// <param name="typeOfValue">The type of value.</param>
        /// <exception cref="System.ArgumentException">If a select value is not given.</exception>
        internal ListPropertyValue(string select, QueryComponent queryComponent, FieldComponentBase field, FieldTypeValue typeOfValue) : base(queryComponent, field, typeOfValue)
        {
            // The whitespace test already covers null and empty. It rejects "", "  " and null
            // alike.
            if (string.IsNullOrEmpty(select) || string.IsNullOrWhiteSpace(select))
                throw new ArgumentException(@"Select value cannot be empty for a list property", "select");

            this.Select = select;
        }

        #endregion Constructors

        #region Properties (10)

        /// <summary>
        /// Gets or sets the automatic hyper link.
        /// </summary>
        /// <value>
        /// The automatic hyper link.
        /// </value>
        public Boolean? AutoHyperLink { get; set; }

        /// <summary>
        /// Gets or sets the automatic hyper link no encoding.
        /// </summary>
        /// <value>
        /// The automatic hyper link no encoding.
        /// </value>
        public Boolean? AutoHyperLinkNoEncoding { get; set; }

        /// <summary>
        /// Gets or sets the automatic new line.
        /// </summary>
        /// <value>
        /// The automatic new line.
        /// </value>
        public Boolean? AutoNewLine { get; set; }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        /// <value>
        /// The default value.
        /// </value>
        public String Default { get; set; }

        /// <summary>
        /// Gets or sets the expand XML.
        /// </summary>
        /// <value>
        /// The expand XML.
        /// </value>
        public Boolean? ExpandXML { get; set; }

        /// <summary>
        /// Gets or sets the HTML encode.
        /// </summary>
        /// <value>
        /// The HTML encode.
        /// </value>
        public Boolean? HTMLEncode { get; set; }

        /// <summary>
        /// Gets or sets the name of the value being queried.
        /// </summary>
        /// <value>
        /// The name of the value being queried.
        /// </value>
        public String Select { get; set; }

        /// <summary>
        /// Gets or sets the strip WS.
        /// </summary>
        /// <value>
        /// The strip WS.
        /// </value>
        public Boolean? StripWS { get; set; }

        /// <summary>
        /// Gets or sets the URL encode.
        /// </summary>
        /// <value>
        /// The URL encode.
        /// </value>
        public Boolean? URLEncode { get; set; }

        /// <summary>
        /// Gets or sets the URL encode as URL.
        /// </summary>
        /// <value>
        /// The URL encode as URL.
        /// </value>
        public Boolean? URLEncodeAsURL { get; set; }

        #endregion Properties

        #region Methods (4)

        // Public Methods (2) 

        /// <summary>
        /// Renders the XML portion used for Properties on ListPropery tags.
        /// </summary>
        /// <param name="sb">The string building instance used for building String values.</param>
        public override void Render(StringBuilder sb)
        {
            // Select and Default are written XML-escaped.
            sb.AppendFormat(@"<ListProperty Select=""{0}"" ", SecurityElement.Escape(Select));
            // Only flags that have a value are written, so a null property leaves its attribute
            // out instead of writing FALSE.
            RenderProperty(sb, AutoHyperLink, "AutoHyperLink");
            RenderProperty(sb, AutoHyperLinkNoEncoding, "AutoHyperLinkNoEncoding");
            RenderProperty(sb, AutoNewLine, "AutoNewLine");
            RenderProperty(sb, ExpandXML, "ExpandXML");
            RenderProperty(sb, HTMLEncode, "HTMLEncode");
            RenderProperty(sb, StripWS, "StripWS");
            RenderProperty(sb, URLEncode, "URLEncode");
            RenderProperty(sb, URLEncodeAsURL, "URLEncodeAsURL");
            // A Default that is null, empty or only whitespace is left out. An empty string set by
            // parsing is therefore not written back.
            if (!String.IsNullOrWhiteSpace(Default) && 
                !String.IsNullOrEmpty(Default))
                sb.AppendFormat("{0}=\"{1}\" ", "Default", SecurityElement.Escape(Default));

            // The element is always closed with an explicit end tag, never self-closed.
            sb.Append("></ListProperty>");
        }

        /// <summary>
        /// Parses the <see cref="T:Microsoft.SharePoint.WebPartPages.XsltListViewWebPart" /> ...
        /// ... FieldRef andd Fields XML values to search for recurring fields
        /// </summary>
        /// <param name="listPropertyElement">The element for the ... [FieldRef/Field/@Name]'s xml value.</param>
        /// <returns>A <see cref="T:FieldValue" /> instance with its properites set to the XML elements values</returns>
        public static ListPropertyValue ParseFromXML(XElement listPropertyElement)
        {
            // Select is the only required attribute. Every other attribute is optional and leaves
            // its property null when absent.
            XAttribute attribute = listPropertyElement.Attribute("Select");
            if (attribute == null)
                throw new Exception(@"ListProperty name must have a select value");

            // Uses the public constructor, which skips the empty-select check of the internal one.
            // A Select attribute that is present but blank still parses.
            ListPropertyValue listProperty = new ListPropertyValue(attribute.Value);
            attribute = listPropertyElement.Attribute("AutoHyperLink");
            // Convert.ToBoolean accepts "True" or "False" in any letter case, so the upper-case
            // "TRUE" written by Render reads back. Any other text throws a FormatException.
            if (attribute != null) 
                listProperty.AutoHyperLink = Convert.ToBoolean(attribute.Value);
            
            attribute = listPropertyElement.Attribute("AutoHyperLinkNoEncoding");
            if (attribute != null)
                listProperty.AutoHyperLinkNoEncoding = Convert.ToBoolean(attribute.Value);
                
            attribute = listPropertyElement.Attribute("AutoNewLine");
            if (attribute != null) 
                listProperty.AutoNewLine = Convert.ToBoolean(attribute.Value);
                
            attribute = listPropertyElement.Attribute("ExpandXML");
            if (attribute != null) 
                listProperty.ExpandXML = Convert.ToBoolean(attribute.Value);
                
            attribute = listPropertyElement.Attribute("HTMLEncode");
            if (attribute != null) 
                listProperty.HTMLEncode = Convert.ToBoolean(attribute.Value);

            attribute = listPropertyElement.Attribute("StripWS");
            if (attribute != null) 
                listProperty.StripWS = Convert.ToBoolean(attribute.Value);

            attribute = listPropertyElement.Attribute("URLEncode");
            if (attribute != null) 
                listProperty.URLEncode = Convert.ToBoolean(attribute.Value);
                
            attribute = listPropertyElement.Attribute("URLEncodeAsURL");
            if (attribute != null) 
                listProperty.URLEncodeAsURL = Convert.ToBoolean(attribute.Value);

            // Default is copied as raw text, including an empty value.
            attribute = listPropertyElement.Attribute("Default");
            if (attribute != null)
                listProperty.Default = attribute.Value;
            return listProperty;
        }

        // Private Methods (1) 

        /// <summary>
        /// Renders the property.
        /// </summary>
        /// <param name="sb">The string builder instance used for string formatting.</param>
        /// <param name="property">Value of the property as a nullable boolean</param>
        /// <param name="propertyName">Value of the property name that will be used when formating the string.</param>
        private void RenderProperty(StringBuilder sb, Boolean? property, String propertyName)
        {
            // Both operands test the same thing. A true flag renders as TRUE and a false flag as
            // FALSE, for example AutoNewLine="FALSE".
            if (property.HasValue && property.HasValue)
                sb.AppendFormat("{0}=\"{1}\" ", propertyName, property.Value.ToString().ToUpper());
        }

        #endregion Methods
    }
}
