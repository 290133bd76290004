namespace FenraTix.SP2013.Lists.CAML {
	/// <summary>
	/// Holds the continue chain data
	/// </summary>
	public abstract class ValueContinueBase {
		/// <summary>
		/// Stores the query component in the chain
		/// </summary>
		public ValueContinueBase(QueryComponent queryComponent, FieldComponentBase field) {
			// The query component and field are set once here and are only replaceable by derived
			// types through the protected setters.
			this.QueryComponent = queryComponent;
			this.Field = field;
		}

		/// <summary>
		/// The query component created by the operators.
		/// </summary>
		public QueryComponent QueryComponent { get; protected set; }

		/// <summary>
		/// The field component used to create the queryt.
		/// </summary>
		public FieldComponentBase Field { get; protected set; }

		/// <summary>
		/// The type of value the field supports.
		/// </summary>
		public FieldTypeValue TypeOfValue { get; set; }
	}
}
