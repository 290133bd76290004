using System;
using Microsoft.SharePoint;

namespace FenraTix.SP2013.Lists.CAML {
	public class MultiFieldComponent : FieldComponentBase {
		/// <summary>
		/// Default constructor.
		/// </summary>
		public MultiFieldComponent() { }

		/// <summary>
		/// Constructor with the appropriate variables.
		/// </summary>
		/// <param name="queryComponent">The query component.</param>
		/// <param name="fieldInternalNames">The internal names of the fields.</param>
		internal MultiFieldComponent(QueryComponent queryComponent, params string[] fieldInternalNames) : base(queryComponent, fieldInternalNames) { }

		#region Fields

		/// <summary>
		/// Checks is the field date range overlaps with the given timeframe.
		/// DateRangesOverlap
		/// Returns rows where at least part of the day ranges of the two events (one defined through Left/FieldRef and another
		/// defined through Right/FieldRef) intersect
		/// </summary>
		/// <returns>ValueContinueChain object.</returns>
		[OperatorMethodCall(typeof(OperatorDateRangesOverlap))]
		public ValueContinueChain DateRangesOverlap() {
			// Sets this field's operator and returns the chain used to supply the value to compare
			// against.
			return _Operation<OperatorDateRangesOverlap>();
		}
		#endregion

		#region Helpers

		/// <summary>
		/// Private equals with no return to prevent default external calling.
		/// </summary>
		/// <param name="obj">The supplied object.</param>
		private new bool Equals(object obj) {
			// Hides the inherited Equals so callers of this type cannot compare instances through
			// it, and it always reports false.
			return false;
		}

		/// <summary>
		/// The buitl version as SharePoint SPQuery.
		/// </summary>
		/// <returns>The CAML string.</returns>
		public override string ToString() {
			// Throws if no operator method such as DateRangesOverlap has been called first, since
			// the operator is still null.
			return this.ValueOperator.BuildQueryComponent(this);
		}

		private ValueContinueChain _Operation<T>() where T : OperatorBase {

			// The chain is built before the operator so the operator receives the same chain that
			// is returned.
			ValueContinueChain chain = new ValueContinueChain(this.QueryComponent, this);
			// The operator type must have a public constructor taking a query component and a
			// chain, or this call fails at runtime.
			this.ValueOperator = (OperatorBase) Activator.CreateInstance(typeof(T), this.QueryComponent, chain);
			
			return chain;
		}

		#endregion
	}
}
