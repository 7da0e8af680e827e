/*
 * List fragment for one person's notes, whose display is driven by a presenter through the IView
 * interface. NewInstance puts the person and house ids into the fragment arguments. OnCreate reads
 * them back. OnActivityCreated builds the presenter from the person id, an account store and the
 * preferences helper. ShowNoteList, SetupEmptyTable and showLoginMessage are the view callbacks.
 * The note edit screen and the adapter also receive the house id.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using DecoupledUtilities;
using System;
using System.Collections.Generic;

namespace FenveRa
{
	public class NorsaniaNoteListFragment : CustomListFragment, Utilities.NorsaniaNoteListPresenter.IView
	{
		private const string EXTRA_PERSON_ID = "PersonId";
		private const string EXTRA_HOUSE_ID = "HouseId";

		public static NorsaniaNoteListFragment NewInstance(string personId, string houseId)
		{
			var fragment = new NorsaniaNoteListFragment();
			var bundle = new Bundle();
			bundle.PutString(EXTRA_PERSON_ID, personId);
			bundle.PutString(EXTRA_HOUSE_ID, houseId);
			// Keeping the ids in Arguments rather than only in fields lets Android restore them
			// when it recreates the fragment.
			fragment.Arguments = bundle;
			return fragment;
		}

		private string personId;
		private string houseId;

		private Utilities.NorsaniaNoteListPresenter presenter;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Arguments is null-checked, so a fragment created without NewInstance ends up with
			// null ids instead of throwing.
			personId = Arguments?.GetString(EXTRA_PERSON_ID);
			houseId = Arguments?.GetString(EXTRA_HOUSE_ID);
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);

			mainLayout.SetBgPrimaryColor();

			var norsaniaAccountStore = new NorsaniaAccountStoreAndroid(Activity);
			var preferencesHelperAndroid = PreferencesHelperAndroid.getInstance();
			// The presenter receives only the person id. The house id is kept for the edit screen
			// and the adapter.
			presenter = new Utilities.NorsaniaNoteListPresenter(this, personId, norsaniaAccountStore, preferencesHelperAndroid);
		}

		public EventHandler CreateNoteHandler()
		{
			// Opens the note edit screen through navigationActivity with the same person and house
			// ids, passing null as the third argument.
			return new EventHandler((sender, args) =>
			{
				NorsaniaNoteEditBaseFragment fragment = NorsaniaNoteEditBaseFragment.NewInstance(personId, houseId, null);
				navigationActivity.replaceFragment(fragment, "NorsaniaNoteEditBase");
			});
		}

		public void ShowNoteList(List<NorsaniaNoteItem> noteList)
		{
			// A new layout manager and adapter are built on every call, so each refresh replaces
			// the whole list.
			LinearLayoutManager layoutManager = new LinearLayoutManager(navigationActivity);
			NorsaniaNoteAdapter noteAdapter = new NorsaniaNoteAdapter(navigationActivity, personId, houseId, noteList);

			recyclerView.SetAdapter(noteAdapter);
			recyclerView.SetLayoutManager(layoutManager);
		}

		public void SetupEmptyTable(String emptyPrompt)
		{
			// An empty second text is passed and the empty-state action button is then hidden, so
			// only the prompt shows.
			base.SetupEmptyTable(emptyPrompt, "");
			btnEmptyAction.Visibility = ViewStates.Gone;
		}

		void Utilities.NorsaniaNoteListPresenter.IView.showLoginMessage()
		{
			var dialogFragment = new BaseCustomDialogFragment()
			{
				Title = "Login Expired",
				Message = "Sorry you've been logged out of Norsania, please login in again.",
				FirstBtnText = "OK",
				FirstBtnListener = () =>
				{
					// The user is logged out before either navigation branch runs.
					Utilities.NorsaniaUser.LogOut();
					// Norsania builds switch to the first tab and show the login dialog. Other
					// builds slide the auth screen up from the bottom.
					if (Utilities.BuildConfigUtil.IsNorsania())
					{
						((NavigationActivity)Activity).selectTab(0);
						LoginHelper.createLoginHelper((BaseActivity)Activity, Utilities.BuildConfig.productType, false).showLoginDialog();
					}
					else
					{
						((NavigationActivity)Activity).ReplaceFragment(NorsaniaAuthFragment.NewInstance(), "norsania_auth_fragment", SwitchPageAnimationType.FromBottom);
					}
				}
			};
			UtilAndroid.ShowSupportDialog(Activity, dialogFragment, true);
		}
	}
}
