/*
 * Flattens an object into a string dictionary so it can be sent as form fields or request
 * parameters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace DecoupledUtilities
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Reads only properties, not fields, so a type with only public fields yields an empty
        /// dictionary. A null source returns null.
        /// </summary>
        public static Dictionary<string, string> ToDictionary(this object source, 
            System.Reflection.BindingFlags bindingAttr = System.Reflection.BindingFlags.Public |
                                                         System.Reflection.BindingFlags.Instance)
        {
            if (source == null)
                return null;

            // Two properties that resolve to the same key make ToDictionary throw
            // ArgumentException.
            return source.GetType().GetProperties(bindingAttr).ToDictionary
            (
                propInfo => 
                {
                    var customAttributes = propInfo.GetCustomAttributes<JsonPropertyAttribute>(inherit: true);
                    // The first JsonProperty attribute's PropertyName wins. Otherwise the CLR
                    // property name is used.
                    return customAttributes.Any() == false ? propInfo.Name : customAttributes.First().PropertyName;
                },
                propInfo => propInfo.GetValue(source, null)?.ToString() ?? ""
            );
        }
    }
}
