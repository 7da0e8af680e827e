/*
 * Binds the rows of a person's note list. Each row shows the date the note was saved, its creator
 * after "By ", and a chevron. Tapping a row opens NorsaniaNoteEditBaseFragment for that note,
 * passing the person and house ids the adapter was built with.
 */
using System;
using System.Collections.Generic;
using DecoupledUtilities;

namespace FenveRa
{
    public class NorsaniaNoteAdapter : TwoLinesWithChevronAdapter<NorsaniaNoteItem>
    {
        private readonly string personId;
        private readonly string houseId;
        private readonly NavigationActivity activity;

        /// <summary>
        /// One person id and one house id serve every row, so all notes in this adapter open
        /// against the same person and house.
        /// </summary>
        public NorsaniaNoteAdapter(NavigationActivity activity, string personId, string houseId, List<NorsaniaNoteItem> notes) : base(activity, notes)
        {
            this.activity = activity;
            this.personId = personId;
            this.houseId = houseId;
        }

        public override void BindViewHolder(TwoLinesWithChevronViewHolder holder, NorsaniaNoteItem item)
        {
            // The saved timestamp is parsed and then reformatted as a day, full month name and
            // year. The time of day is dropped from the row.
            DateTime dt = DateTimeUtil.ParseFullDateTime(item.dateSaved);
            holder.line1.Text = DateTimeUtil.FormatDate(dt, "dd MMMM yyyy");
            holder.line1.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
            // With no creator, null is passed to AppendPrompt rather than throwing here.
            holder.line2.Text = TextUtil.AppendPrompt("By ", item.createdBy?.name);
            holder.line2.Visibility = Android.Views.ViewStates.Visible;
            holder.chevron.Visibility = Android.Views.ViewStates.Visible;
            holder.rootView.SetBackgroundColor(ConstAndroid.TransparentWhite);
            // The handler of the row's earlier bind is taken off, so a recycled row opens the editor
            // once per tap, for the note it shows.
            holder.rootView.Click -= holder.rowClick;
            holder.rootView.Click += holder.rowClick = (a, b) =>
            {
                NorsaniaNoteEditBaseFragment fragment = NorsaniaNoteEditBaseFragment.NewInstance(personId, houseId, item);
                activity.replaceFragment(fragment, NorsaniaNoteEditBaseFragment.TAG);
            };
        }
    }
}
