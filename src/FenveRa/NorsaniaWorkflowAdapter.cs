/*
 * Lists workflows as reused two-line rows, queue name above workflow name. A tap asks the
 * presenter to add this adapter's person to that queue and workflow.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Utilities;

namespace FenveRa
{
    public class NorsaniaWorkflowAdapter : TwoLinesWithChevronAdapter<NorsaniaWorkflow>
    {
        readonly NorsaniaWorkflowPresenter presenter;
        readonly string personId;

        public NorsaniaWorkflowAdapter(Context context, NorsaniaWorkflowPresenter presenter, string personId, List<NorsaniaWorkflow> workflows) : base(context, workflows)
        {
            this.presenter = presenter;
            this.personId = personId;
        }

        public override void BindViewHolder(TwoLinesWithChevronViewHolder holder, NorsaniaWorkflow item)
        {
            holder.line1.Text = item.queueName;
            holder.line2.Text = item.workflowName;
            holder.line2.Visibility = ViewStates.Visible;
            // Rows are reused, so the handler from the row's last item is taken off before the new
            // one is stored and added; without this one tap would fire for several items.
            holder.rootView.Click -= holder.rowClick;
            // personId is parsed with int.Parse only when the row is tapped, so it must be numeric
            // text.
            holder.rootView.Click += holder.rowClick = (s, e) => presenter.addPersonToWorkflow(int.Parse(personId), item.queueId, item.workflowId);
        }
    }
}
