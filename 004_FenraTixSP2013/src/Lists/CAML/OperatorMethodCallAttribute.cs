/*
 * Attribute carrying a Type, given to its constructor and kept in the settable OperatorType.
 */
using System;
using FenraTix;

namespace FenraTix.SP2013.Lists.CAML
{
    public class OperatorMethodCallAttribute : Attribute
    {
        public OperatorMethodCallAttribute(Type operatorType)
        {
            this.OperatorType = operatorType;
        }

        public Type OperatorType { get; set; }
    }
}
