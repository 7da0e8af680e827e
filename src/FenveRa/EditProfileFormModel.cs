/*
 * Builds an editable profile form from a profile with restrictions plus values supplied by the
 * caller. Identity fields and the admin flag are copied from the profile; the birthday is parsed
 * only when present. The first four restriction values fill the content insights, or all four
 * insights are zero when the restrictions are null or empty. The gender and parental control flag
 * come from the arguments, not the profile.
 */
using System;
using DecoupledUtilities;
using Utilities;

namespace FenveRa
{
  public class EditProfileFormModel
  {
    public string profileId;
    public string firstName;
    public string lastName;
    public DateTime birthday;
    public string displayUrl;
    public string gender;
    public string pin;
    public string pinConfirm;
    public InsightsModel insights;
    public bool canAdmin;
    public bool subscribedToParentalControls;
    /// <summary>
    /// Not set by createFormModel, so it stays null in models built there.
    /// </summary>
    public byte[] dpByteArray;

    public static EditProfileFormModel createFormModel(ProfileDataWithRestriction profile, string gender, bool subscribedToParentalControls, string pin = null, string pinConfirm = null)
    {
      EditProfileFormModel formModel = new EditProfileFormModel
      {
        profileId = profile.id.ToString(),
        firstName = profile.firstName,
        lastName = profile.lastName,
        displayUrl = profile.profilePicture,
        pin = pin,
        pinConfirm = pinConfirm,
        canAdmin = profile.canAdministrateAccount
      };

      // When there is no date of birth, birthday keeps the DateTime default.
      if (profile.dateOfBirth != null)
      {
        formModel.birthday = DateTimeUtil.ParseDateWithoutFormat(profile.dateOfBirth);
      }

      // Restrictions are read by position: entries 0 to 3 map to language, violence, sexual and
      // adult, so a non-empty list needs at least four entries in that order.
      if (profile.restrictions.IsNotNullOrEmpty())
      {
        InsightsModel insights = new InsightsModel
        {
          language = profile.restrictions[0].restrictionValue,
          violence = profile.restrictions[1].restrictionValue,
          sexual = profile.restrictions[2].restrictionValue,
          adult = profile.restrictions[3].restrictionValue,
        };
        formModel.insights = insights;
      }
      else
      {
        InsightsModel insights = new InsightsModel
        {
          language = 0,
          violence = 0,
          sexual = 0,
          adult = 0,
        };
        formModel.insights = insights;
      }

      formModel.gender = gender;
      formModel.subscribedToParentalControls = subscribedToParentalControls;

      return formModel;
    }

  }

  public class InsightsModel
  {
    public int language;
    public int violence;
    public int sexual;
    public int adult;
  }
}
