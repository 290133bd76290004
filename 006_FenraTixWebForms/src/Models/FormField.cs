/*
 * Defines an attribute, allowed only on properties, that gives a model property a form field id,
 * and a holder that pairs such an attribute with the property it decorates.
 */
using System.Reflection;

namespace FenraTix.Web.Forms.Models
{

    using System;

    [AttributeUsage(AttributeTargets.Property)]
    public class FormField : Attribute
    {
        string propertyId;
        public FormField(string PropertyId)
        {
            propertyId = PropertyId;
        }

        public virtual string PropertyId
        {
            get
            {
                return propertyId;
            }
        }

    }

    public class FormFieldPropertyInfo
    {
        public FormField FormFieldAttribute { get; set; }
        public PropertyInfo Property { get; set; }
    }
}
