using System.Collections.Generic;

namespace DecoupledUtilities
{
    public class NorsaniaTypeValue
    {
        public string type;
        public string value;
    }

    // Sometimes custom field value does not return key-value in the format of {type: xx, value: xx}
    // Eg. A personal address returns {"structured":[...]}
    // If necessary, we convert [raw] -> [value]
    public class NorsaniaRawCustomField : NorsaniaTypeValue
    {
        /// <summary>
        /// Keeps the value when the server does not send the type/value shape.
        /// </summary>
        public string raw;
	}

    public class NorsaniaCustomField : NorsaniaRawCustomField
    {
        public string fieldName;
        public string personId;
        
        /// <summary>
        /// Copies type, value and raw. personId is left unset.
        /// </summary>
        public static NorsaniaCustomField FromRaw(string fieldName, NorsaniaRawCustomField rawField)
        {
            return new NorsaniaCustomField()
            {
                fieldName = fieldName,
                type = rawField.type,
                value = rawField.value,
                raw = rawField.raw
            };
        }        
    }

    // This is a temporary class which links field name and value for each person
	public class NorsaniaPersonCustomField
	{
        public string fieldName;
        public List<NorsaniaCustomField> fieldValues;
	}
}
