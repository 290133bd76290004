/*
 * Builds the field side of a CAML comparison. Each operator method stores an operator object in
 * ValueOperator. Operators that take values return a continuation object, through which the caller
 * then supplies the value. IsNull, IsNotNull and Membership take no value: they set the value type
 * to None, attach an empty value component and return true. ToString renders the comparison by
 * passing this field to the stored operator's BuildQueryComponent, so an operator method has to be
 * called first. Each operator method is tagged with OperatorMethodCall naming its operator type.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>The common contract for a component of a CAML query that defines a "Predicate" (or comparison) between a Field and a Value</summary>
    public class FieldComponent : FieldComponentBase
    {
        public FieldComponent()
        {

        }

        internal FieldComponent(QueryComponent queryComponent, String fieldInternalName)
            : base(queryComponent, new string[] { fieldInternalName })
        { }

        /// <summary>You can optionally specify whether the field is Lookup identifier reference</summary>
        /// <param name="valueIsLookupId">If value is boolean don't care</param>
        internal FieldComponent(
            QueryComponent queryComponent,
            String fieldInternalName,
            bool valueIsLookupId)
            : this(queryComponent, fieldInternalName)
        {
            this.UseLookupId = valueIsLookupId;
        }

        /// <summary>
        /// This private member hides the inherited Equals and always returns false; code outside
        /// the class cannot see it and still binds to the inherited Equals.
        /// </summary>
        private new bool Equals(object obj) { return false; }

        #region Operators that Use Value and have Operator Component (ValueComponent contains nested value operator(eq,lt,gt,lte,gte,includes,notincludes)
        [OperatorMethodCall(typeof(OperatorNotIncludes))]
        public ValueContinueChain NotIncludes()
        {
            // Every operator method overwrites ValueOperator, so if several are called on one
            // field, only the last one is rendered.
            return _Operation<OperatorNotIncludes>();
        }
        [OperatorMethodCall(typeof(OperatorNotEquals))]
        public ValueContinueChain NotEqual()
        {
            return _Operation<OperatorNotEquals>();
        }
        [OperatorMethodCall(typeof(OperatorLessThanOrEqualTo))]
        public ValueContinueChain LessThanOrEqualTo()
        {
            return _Operation<OperatorLessThanOrEqualTo>();
        }
        #endregion

        #region Operators that have NO Value component
        [OperatorMethodCall(typeof(OperatorIsNull))]
        public bool IsNull()
        {
            // This continuer only satisfies the operator's constructor; the method returns true,
            // not the continuer, so the caller cannot add a value.
            ValueContinueChain continuer = new ValueContinueChain(this.QueryComponent, this);
            this.ValueOperator = new OperatorIsNull(this.QueryComponent, continuer);
            // FieldTypeValue.None marks that no value follows, so no Value element is produced.
            continuer.TypeOfValue = FieldTypeValue.None;
            // Value is replaced with an empty component, so no value from an earlier operator call
            // on this field stays attached.
            this.Value = new ValueComponentNone(this.QueryComponent, this);

            return true;
        }

        [OperatorMethodCall(typeof(OperatorIsNotNull))]
        public bool IsNotNull()
        {
            ValueContinueChain continuer = new ValueContinueChain(this.QueryComponent, this);
            this.ValueOperator = new OperatorIsNotNull(this.QueryComponent, continuer);
            continuer.TypeOfValue = FieldTypeValue.None;
            this.Value = new ValueComponentNone(this.QueryComponent, this);
            return true;
        }
        #endregion

        #region Misc Operators
        [OperatorMethodCall(typeof(OperatorMembership))]
        public bool Membership(MembershipScope scope)
        {
            ValueContinueChain continuer = new ValueContinueChain(this.QueryComponent, this);
            // The scope goes to the operator, which writes it as the Type attribute when the query
            // is rendered.
            this.ValueOperator = new OperatorMembership(scope, this.QueryComponent, continuer);
            continuer.TypeOfValue = FieldTypeValue.None;
            this.Value = new ValueComponentNone(this.QueryComponent, this);

            return true;
        }
        #endregion

        [OperatorMethodCall(typeof(OperatorIncludes))]
        public ValueContinueChain Includes()
        {
            return _Operation<OperatorIncludes>();
        }


        [OperatorMethodCall(typeof(OperatorGreaterThanOrEqualTo))]
        public ValueContinueChain GreaterThanOrEqualTo()
        {
            return _Operation<OperatorGreaterThanOrEqualTo>();
        }
        [OperatorMethodCall(typeof(OperatorGreaterThan))]
        public ValueContinueChain GreaterThan()
        {
            return _Operation<OperatorGreaterThan>();
        }
        [OperatorMethodCall(typeof(OperatorContains))]
        public ValueContinueChain Contains()
        {
            return _Operation<OperatorContains>();
        }
        [OperatorMethodCall(typeof(OperatorBeginsWith))]
        public ValueContinueChain BeginsWith()
        {
            return _Operation<OperatorBeginsWith>();
        }
        [OperatorMethodCall(typeof(OperatorEquals))]
        public ValueContinueChain Equal()
        {
            return _Operation<OperatorEquals>();
        }
        [OperatorMethodCall(typeof(OperatorLessThan))]
        public ValueContinueChain LessThan()
        {
            return _Operation<OperatorLessThan>();
        }

        #region Operators that have many Values
        [OperatorMethodCall(typeof(OperatorIn))]
        public ValueContinueChainMulti In()
        {
            // In returns a multi-value continuer, so several values can follow the operator
            // instead of one.
            return _OperationMulti<OperatorIn>();
        }
        #endregion

        #region ToString()
        public override string ToString()
        {
            // The operator does the rendering; it receives this field so it can write the field
            // reference into its element.
            return this.ValueOperator.BuildQueryComponent(this);
        }
        #endregion

        private ValueContinueChain _Operation<T>() where T : OperatorBase
        {
            ValueContinueChain continuer = new ValueContinueChain(this.QueryComponent, this);
            // Activator.CreateInstance looks for a public constructor of T taking a QueryComponent
            // and the continuer, so every T used here needs one, or the call fails at run time
            // rather than at compile time.
            this.ValueOperator = (OperatorBase)Activator.CreateInstance(typeof(T), this.QueryComponent, continuer);

            return continuer;
        }

        private ValueContinueChainMulti _OperationMulti<T>() where T : OperatorBase
        {
            // Same as _Operation, except it uses the multi-value continuer, so the operator's
            // constructor must accept that type.
            ValueContinueChainMulti continuer = new ValueContinueChainMulti(this.QueryComponent, this);
            this.ValueOperator = (OperatorBase)Activator.CreateInstance(typeof(T), this.QueryComponent, continuer);

            return continuer;
        }
    }
    
}
