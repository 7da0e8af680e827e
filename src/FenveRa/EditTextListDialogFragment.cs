/*
 * Dialog fragment that lists labelled edit-text rows, built by one adapter over the attribute list
 * given at construction.
 */
using System.Collections.Generic;
using DecoupledUtilities;

namespace FenveRa
{
    public class EditTextListDialogFragment : ListDialogFragment
    {

        public new const string TAG = "EditTextList";

        readonly List<AttributeNameId> attributes;

        public EditTextListDialogFragment(NavigationActivity activity, List<AttributeNameId> attributes) : base(activity)
        {
            this.attributes = attributes;
        }

        public override void InitializeLayout()
        {
            // The base layout setup runs before the adapter is attached to listView.
            base.InitializeLayout();
            // ListView
            var adapter = new EditTextWithLabelAdapter(navigationActivity, attributes);
            listView.Adapter = adapter;
        }
    }
}
