using System;

namespace DecoupledUtilities
{
    /// <summary>
    /// Profile attribute entry; attributeId is nullable and may be null.
    /// </summary>
    public class AttributeNameId : System.ICloneable
    {
        public int? attributeId;
        public string optional;
        public string attributeName;
        /// <summary>
        /// The name displayed in the menu, e.g. Facebook, Twitter, etc.
        /// The actual data may be the facebook id, twitter handle, etc.
        /// </summary>
        public string displayName;
        /// <summary>
        /// The actual value of the field. For social media id, twitter handle, etc.
        /// </summary>
        public string value;

        /// <summary>
        /// Shallow copy: all fields are strings or nullable ints, so the copy shares no mutable
        /// state.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
