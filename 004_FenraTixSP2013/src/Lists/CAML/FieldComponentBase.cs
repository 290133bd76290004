using System;
using System.Linq;
using Microsoft.SharePoint;

namespace FenraTix.SP2013.Lists.CAML {
	/// <summary>
	/// Base methods for achieving a fluent interface on fields.
	/// </summary>
	public abstract class FieldComponentBase {
		/// <summary>
		/// Constant that separates the fields for multi-field field component instances.
		/// </summary>
		public const string MULTI_FIELD_NAME_SEPERATOR = @";";

		/// <summary>
		/// The internal name of the SharePoint field.
		/// </summary>
		private string[] internalNames = null;

		/// <summary>
		/// Constructor to create new SharePoint field component objects.
		/// </summary>
		public FieldComponentBase() {
		}

		/// <summary>
		/// Constructor to support one or more fields.
		/// </summary>
		/// <param name="queryComponent">The query component this field belongs to.</param>
		/// <param name="fieldInternalNames">The internal names of the fields.</param>
		internal FieldComponentBase(QueryComponent queryComponent, params string[] fieldInternalNames) {
			this.QueryComponent = queryComponent;
			// Registers this field on its query component, so constructing a field changes the
			// component it is given; a null component throws here.
			this.QueryComponent.QueryField = this;
			this.internalNames = fieldInternalNames;
		}

		/// <summary>
		/// The value of the value component of a query component.
		/// </summary>
		public ValueComponentBase Value { get; set; }

		/// <summary>
		/// The operator of a query component.
		/// </summary>
		public OperatorBase ValueOperator { get; protected set; }

		/// <summary>
		/// The query component.
		/// </summary>
		public QueryComponent QueryComponent { get; protected set; }

		/// <summary>
		/// Use this optional Nullable on Lookup field types to use the Id of the members in the lookup
		/// table, instead to their values.
		/// </summary>
		public bool? UseLookupId { get; protected set; }
		
		/// <summary>
		/// Gets the value of the field component.
		/// </summary>
		public virtual string Field {
			// Throws if the parameterless constructor was used, because the name array stays null.
			get {

				// An empty name array yields an empty string.
				string joinedNames = "";

				// Joins the names with the separator and no trailing one, so {"Start", "End"}
				// gives "Start;End" and a single name is returned unchanged.
				for (int i = 0; i < internalNames.Count(); i++) {

					joinedNames += internalNames[i];

					if (i != internalNames.Count() - 1) {
						joinedNames += MULTI_FIELD_NAME_SEPERATOR;
					}
				}

				return joinedNames;
			}
		}

		/// <summary>
		/// Gets the operator type of the field component.
		/// </summary>
		public OperatorType Operator {
			get {
				// A field with no operator chosen yet reports None instead of failing.
				if (this.ValueOperator == null) {
					return OperatorType.None;

				} else {
					return this.ValueOperator.Operator;

				}
			}
		}
	}
}
