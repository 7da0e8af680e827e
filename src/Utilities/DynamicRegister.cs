/*
 * Sign-up models. DynamicRegisterModel is a request body with fixed account fields plus a list of
 * extra attributes, each with an id, name, value and optional flag. RawDynamicRegisterField and
 * DynamicRegisterField describe those extra fields. RegisterModel holds the fixed form that
 * RegisterValidator reads.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using DecoupledUtilities;

namespace Utilities
{
    public class DynamicRegisterModel
    {
        public string firstName;
        public string lastName;
        public string email;
        public string password;

        /// <summary>
        /// JsonProperty appears only where the C# name differs from the wire name, so these
        /// camel-case fields serialize as password_confirmation and terms_and_conditions.
        /// </summary>
        [JsonProperty(PropertyName = "password_confirmation")]
        public string passwordConfirmation;

        [JsonProperty(PropertyName = "terms_and_conditions")]
        public string termsAndConditions;

        public List<DynamicRegisterAttribute> attributes;
    }

    public class DynamicRegisterAttribute
    {
        public int id;
        public string name;
        public string value;
        public bool optional;
    }

    /// <summary>
    /// Uses snake_case property names directly, so its JSON keys match the property names without
    /// attributes.
    /// </summary>
    public class RegisterModel
    {

        public string firstName { get; set; }
        public string lastName { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public string password_confirmation { get; set; }
        public string terms_and_conditions { get; set; }
        public string countryId { get; set; }
        public string gender { get; set; }
        public string birthday { get; set; }


        public string voucherCode { get; set; }
        public string stateId { get; set; }
    }

    public class RawDynamicRegisterField
    {
        public string attributeName;
        public string displayName;
        public int attributeId;
        public bool optional;
    }

    /// <summary>
    /// Unlike the raw form, this carries isRequiredField, a display label, the entered value and a
    /// field type.
    /// </summary>
    public class DynamicRegisterField
    {
        public int attributeId;
        public string attributeName;
        public bool isRequiredField;
        public string label;
        public string value;
        public DynamicRegisterFieldType type;
    }

    public class AgeRange
    {
        public string range_id;
        public string name;
    }
}
