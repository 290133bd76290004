using System.Reflection;

namespace FenraTix.Web.Forms.Models
{

    using System;

    /// <summary>
    /// Only properties carrying exactly one of these take part in form binding, and its id becomes
    /// the middle segment of the control identifier.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FormField : Attribute
    {
        string pid;
        public FormField(string PropertyId)
        {
            pid = PropertyId;
        }

        public virtual string PropertyId
        {
            get
            {
                return pid;
            }
        }

    }

    public class FormFieldPropertyInfo
    {
        public FormField FormFieldAttribute { get; set; }
        public PropertyInfo Property { get; set; }
    }
}
