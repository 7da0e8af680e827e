/*
 * Pairs an integer id with a string value, built by copying both from an AttributeNameId.
 */
namespace DecoupledUtilities
{
    public class AttributeIdValue
    {
        public int id;
        public string value;

        public static AttributeIdValue FromAttributeNameId(AttributeNameId nameId)
        {
            // A null attributeId becomes 0, so a missing id cannot be told apart from id 0.
            return new AttributeIdValue { id = nameId.attributeId ?? default(int), value = nameId.value};
        }
    }
}
