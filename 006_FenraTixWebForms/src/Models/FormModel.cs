/*
 * Base control that fills a model's properties from posted form fields and tags controls with the
 * keys those fields use. A static list, built once per closed type T, holds T's properties that
 * carry a FormField attribute. The constructor matches each posted key shaped prefix.id.unique to
 * a property by id and converts the value into it. BindControlToProperty builds the same key shape
 * and stores it in a control attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Web;
using System.Web.UI.WebControls;

namespace FenraTix.Web.Forms.Models

{
    public abstract class FormModel<T> : System.Web.UI.WebControls.WebControl
    {
        public const string ControlAttribute = "data-fieldModelId";

        /// <summary>
        /// Properties come from T, yet the constructor sets them on this, so the instance must be a
        /// T.
        /// </summary>
        private static List<FormFieldPropertyInfo> FormFieldInfo =
            typeof(T).
            GetProperties().Select(p =>
                    new { p, attr = p.GetCustomAttributes(typeof(FormField), true) }).
            Where(p => p.attr.Length == 1)
            .Select(p => new FormFieldPropertyInfo() { Property = p.p, FormFieldAttribute = p.attr.First() as FormField })
            .ToList();
        

        protected abstract string FormPrefix { get; }
        public FormModel(System.Web.UI.Page page)
        {
            if (page == null) return;
            if (page.Request == null) return;
            if (page.Request.Form == null) return;
            // FormPrefix is read inside the base constructor, so an override runs before the
            // derived constructor body and must not depend on its fields.
            if ((FormPrefix ?? "").Trim().Equals(String.Empty)) throw new Exception("FormPrefix has not been implemented");    

            // A posted key such as "order.qty.7" (see GeneratePropertyString) sets the property whose
            // FormField id is "qty", converted to the property's type.
            foreach (KeyValuePair<string, string> field in FormsUtility.GetFormValuesFromIDPrefix(page, FormPrefix))
            {
                string[] parts = field.Key.Split('.');
                // The id match on the second segment is case-sensitive, unlike the prefix filter;
                // keys with no dot or with unknown ids are skipped.
                FormFieldPropertyInfo fieldPropertyInfo = FormFieldInfo.FirstOrDefault(p => parts.Length > 1 && p.FormFieldAttribute.PropertyId == parts[1]);
                if (fieldPropertyInfo != null)
                    fieldPropertyInfo.Property.SetValue(this, Convert.ChangeType(field.Value, fieldPropertyInfo.Property.PropertyType));
            }
        }

        public void BindControlToProperty(WebControl control, Expression<Func<T, object>> property, object uniqueId)
        {
            if (control == null) throw new ArgumentException("Control cannot be null", "control");
            if (property == null) throw new ArgumentException("The property cannot be null", "property");

            var memberInfo = GetMemberInfo(property);


            PropertyInfo propertyInfo = memberInfo.ReflectedType.GetProperty(memberInfo.Name);

            if (!FormFieldInfo.Any(p => p.Property.Name.Equals(propertyInfo.Name)))
                throw new ArgumentException(
                    string.Format("Property is not decorated with the FormField attribute. Property: {0}", memberInfo.Name),
                    "property");

            FormFieldPropertyInfo fieldPropertyInfo = FormFieldInfo.First(p => p.Property.Name.Equals(propertyInfo.Name));

            // For FormPrefix "order", id "qty" and uniqueId 7, this gives "order.qty.7", which the
            // constructor maps back to the qty property.
            string fieldModelId = GeneratePropertyString(fieldPropertyInfo.FormFieldAttribute.PropertyId, uniqueId);
            
            control.Attributes.Add(ControlAttribute, fieldModelId);
        }

        protected string GeneratePropertyString(string controlId, object uniqueId)
        {
            return string.Format("{0}.{1}.{2}", FormPrefix, controlId, uniqueId);
        }

        static MemberInfo GetMemberInfo(Expression<Func<T, object>> property)
        {
            // A value-type property such as x => x.Qty arrives boxed as Convert(x.Qty), so the
            // conversion is unwrapped; anything but a direct member of the lambda parameter
            // throws.
            Expression expression = property.Body;
            if ((expression != null) &&
                ((expression.NodeType == ExpressionType.Convert) ||
                 (expression.NodeType == ExpressionType.ConvertChecked)))
            {
                expression = ((UnaryExpression) expression).Operand;
            }

            var memberExpression = expression as MemberExpression;
            if ((memberExpression == null)
                || (memberExpression.Expression.NodeType != ExpressionType.Parameter))
            {
                throw new Exception();
            }

            return memberExpression.Member;
        }


    }
}
