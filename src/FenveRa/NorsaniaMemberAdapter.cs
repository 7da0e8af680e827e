using System;
using System.Collections.Generic;

using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Lists household members; tapping one loads their full record before navigating.
    /// </summary>
    public class NorsaniaMemberAdapter : TwoLinesWithChevronAdapter<NorsaniaNameId>
    {
        private readonly NavigationActivity activity;

        public NorsaniaMemberAdapter(NavigationActivity activity, List<NorsaniaNameId> members) : base(activity, members)
        {
            this.activity = activity;
        }

        public override void BindViewHolder(TwoLinesWithChevronViewHolder holder, NorsaniaNameId item)
        {
            holder.line1.Text = item.name;
            holder.chevron.Visibility = Android.Views.ViewStates.Visible;
            holder.rootView.SetBackgroundColor(ConstAndroid.TransparentWhite);
            // Details are fetched only on tap, so the list needs just names and ids up front. The
            // handler of the row's earlier bind is taken off first.
            holder.rootView.Click -= holder.rowClick;
            holder.rootView.Click += holder.rowClick = async (a, b) =>
            {
                NorsaniaAccountStoreAndroid store = new NorsaniaAccountStoreAndroid(activity);
                PreferencesHelperAndroid pref = PreferencesHelperAndroid.getInstance();
                // The host is always the first configured entry for this service.
                string host = NavDelegate.getInstance().config.norsania[0].configValue;
                NorsaniaPersonItem res = await NorsaniaApi.FetchPerson(store, pref, host, item.id);
                // An empty id in the fetched person is treated as no access and shows a warning
                // instead of opening the contact; a failed fetch (null) was already shown by FetchPerson.
                if (!String.IsNullOrEmpty(res?.id))
                {
                    NorsaniaContactDetailBaseFragment fragment = NorsaniaContactDetailBaseFragment.NewInstance(res);
                    activity.replaceFragment(fragment, "NorsaniaContactDetailBase");
                }
                else if (res != null)
                {
                    ErrorBus.postEvent("Warning", "You do not have access to this contact.");
                }
            };
        }
    }
}
