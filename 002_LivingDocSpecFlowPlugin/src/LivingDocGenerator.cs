/*
 * Holds an enabled flag and a file path under camel-case serialized names.
 */
using System.Runtime.Serialization;

namespace LivingDoc.SpecFlowPlugin
{
    public class LivingDocGenerator
    {
        /// <summary>
        /// Typed as object, so any deserialized value fits, not only a boolean.
        /// </summary>
        [DataMember(Name = "enabled")]
        public object Enabled { get; set; }

        [DataMember(Name = "filePath")]
        public string FilePath { get; set; }
    }
}
