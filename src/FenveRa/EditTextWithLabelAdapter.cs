/*
 * Shows a list of attributes as rows of a label and a text box, and writes each edit straight into
 * the attribute object. The caller's list therefore holds the input without any save step.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using DecoupledUtilities;

namespace FenveRa
{
    /// <summary>
    /// One labelled field per attribute; typing into a field sets that attribute's value.
    /// </summary>
    public class EditTextWithLabelAdapter : BaseAdapter<AttributeNameId>
    {
        readonly Context context;
        readonly List<AttributeNameId> attributes;

        public EditTextWithLabelAdapter(Context context, List<AttributeNameId> attributes)
        {
            this.context = context;
            this.attributes = attributes;
        }

        public override int Count => attributes.Count;
        public override AttributeNameId this[int position] => attributes[position];
        public override long GetItemId(int position) => position;

        /// <summary>
        /// A new row is built on every call, and convertView is not used.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var attribute = attributes[position];
            var row = new LinearLayout(context);
            row.AddView(new TextView(context) { Text = attribute.displayName + " " + TextUtil.FieldSuffix(attribute) });
            // A null value shows as an empty box.
            var field = new EditText(context) { Text = attribute.value ?? "" };
            // Captures this row's attribute, so typing updates the item at this position.
            field.TextChanged += (s, e) => attribute.value = field.Text;
            row.AddView(field);
            return row;
        }
    }
}
