using System;
using System.Linq;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// Used annotate Types to facilitate Expression Visitor type inference
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class OperatorNodeNameAttribute : Attribute 
    {
        /// <summary>
        /// The node name is the element name used when building and parsing CAML for the annotated
        /// type.
        /// </summary>
        public OperatorNodeNameAttribute(string nodeName) 
        { 
            this.NodeName = nodeName; 
        } 
        public string NodeName { get; set; } 
    }
        
}
