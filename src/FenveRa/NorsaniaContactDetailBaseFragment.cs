/*
 * Contact-detail screen for one person, shown in the base fragment's header. NewInstance stores
 * the person item, and GetChildFragment hands that same item to the detail fragment it builds.
 * InitResources sets the headshot image and hides the bottom button. ShowPersonName fills the
 * header title and subtitle, and it also replaces the stored item.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using DecoupledUtilities;
using System.Text;
using Utilities;

namespace FenveRa
{
	public class NorsaniaContactDetailBaseFragment : NorsaniaBaseFragment
	{
		public const string TAG = "NorsaniaContactDetailBase";
		public const string DUPLICATE_TAG = "NorsaniaContactDetailBase-Duplicate";
		private NorsaniaPersonItem item;

		public static NorsaniaContactDetailBaseFragment NewInstance(NorsaniaPersonItem item)
		{
			return new NorsaniaContactDetailBaseFragment
			{
				item = item
			};
		}

		public override GaConst.ScreenName getScreenName()
		{
			return GaConst.ScreenName.PersonInfo;
		}

		public void ShowPersonName(NorsaniaPersonItem item)
		{
			// Storing the item here means a later GetChildFragment call builds its detail fragment
			// for this person.
			this.item = item;
			StringBuilder stringBuilder = new StringBuilder();
			// Title, first name and last name are joined with single spaces through
			// StringUtil.AppendString.
			StringUtil.AppendString(stringBuilder, item.title, " ");
			StringUtil.AppendString(stringBuilder, item.firstname, " ");
			StringUtil.AppendString(stringBuilder, item.lastname, " ");

			headerTitle.Text = stringBuilder.ToString();

			// The subtitle is hidden when the address is missing or its organisation is null,
			// empty or whitespace. Otherwise it shows the organisation.
			if (string.IsNullOrWhiteSpace(item.address?.organisation))
			{
				headerSubTitle.Visibility = ViewStates.Gone;
			}
			else
			{
				headerSubTitle.Visibility = ViewStates.Visible;
				headerSubTitle.Text = item.address.organisation;
			}
		}

		protected override Fragment GetChildFragment()
		{
			return NorsaniaContactDetailFragment.NewInstance(item);
		}

		protected override void InitResources()
		{
			base.InitResources();

			headerImage.SetImageResource(Resource.Drawable.person_list_headshot);

			bottomButton.Visibility = ViewStates.Gone;
		}
	}
}
