/*
 * Lists the connected members handed to NewInstance. Once the activity is created, the fragment
 * sets the primary background and fills the recycler view with a NorsaniaMemberAdapter over that
 * list, laid out as a vertical linear list.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Utilities;

namespace FenveRa
{
    public class NorsaniaMemberListFragment : CustomListFragment
    {
        private List<NorsaniaNameId> connected;

        public static NorsaniaMemberListFragment NewInstance(List<NorsaniaNameId> connected)
        {
            return new NorsaniaMemberListFragment { connected = connected };
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            mainLayout.SetBgPrimaryColor();
            ShowMemberList(connected);
        }

        /// <summary>
        /// Each call builds a new adapter and layout manager, so calling it again with another list
        /// replaces the rows shown. The parameter shadows the field, and the field is not updated.
        /// </summary>
        public void ShowMemberList(List<NorsaniaNameId> connected)
        {
            LinearLayoutManager layoutManager = new LinearLayoutManager(navigationActivity);
            NorsaniaMemberAdapter adapter = new NorsaniaMemberAdapter(navigationActivity, connected);
            recyclerView.SetAdapter(adapter);
            recyclerView.SetLayoutManager(layoutManager);
        }
    }
}
