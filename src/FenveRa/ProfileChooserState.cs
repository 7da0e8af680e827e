/*
 * Tracks which element of a profile chooser is selected and the profile list shown, and
 * round-trips that through an Android Bundle. The enum goes in as an int, the index as an int and
 * the list as JSON. On restore, the matching setter rebuilds the state before the list is put
 * back.
 */
using System.Collections.Generic;
using Android.OS;
using Newtonsoft.Json;
using Utilities;


namespace FenveRa
{
	public class ProfileChooserState
	{
        public enum SelectedState
        {
            None,
            ProfileButton,
            AddButton
        }

        const string ARGS_CHOOSER_STATE = "args_chooser_state";
        const string ARGS_SELECTED_INDEX = "args_selected_index";
        const string ARGS_PROFILE_LIST = "args_profile_list";

        public SelectedState currentState;
        public List<ProfilesData> profiles;
        /// <summary>
        /// -1 marks no selected profile; setStateAdd resets it to this value.
        /// </summary>
        public int selectedIndex = -1;


        public void setProfileList(List<ProfilesData> profiles) {
            this.profiles = profiles;
        }

        /// <summary>
        /// This clears the profile list but leaves selectedIndex unchanged.
        /// </summary>
        public void setStateNone() {
            currentState = SelectedState.None;
            profiles = null;
        }

        public void setStateProfileSelected(int selectedIndex) {
            currentState = SelectedState.ProfileButton;
            this.selectedIndex = selectedIndex;
        }

        public void setStateAdd() {
            currentState = SelectedState.AddButton;
            selectedIndex = -1;
        }

        /// <summary>
        /// The profile list is stored as a JSON string. A null list is written as the JSON literal
        /// null and reads back as null.
        /// </summary>
        public static Bundle addStateToBundle(Bundle args, ProfileChooserState state) {
            args.PutInt(ARGS_CHOOSER_STATE, (int)state.currentState);
            args.PutInt(ARGS_SELECTED_INDEX, state.selectedIndex);
            args.PutString(ARGS_PROFILE_LIST, JsonConvert.SerializeObject(state.profiles));
            return args;
        }

        public static ProfileChooserState getStateFromBundle(Bundle args) {
            ProfileChooserState state = new ProfileChooserState();

            // The cases rely on the enum order None=0, ProfileButton=1, AddButton=2, so reordering
            // the enum breaks restoring. A missing key reads as 0 and gives None. Any other value
            // leaves the defaults: None with index -1.
            switch (args.GetInt(ARGS_CHOOSER_STATE)) {
                case 0:
                    state.setStateNone();
                    break;
                case 1:
                    state.setStateProfileSelected(args.GetInt(ARGS_SELECTED_INDEX));
                    break;
                case 2:
                    state.setStateAdd();
                    break;
            }
            // This runs after the switch, so the None branch's clearing of profiles does not
            // discard the saved list.
            state.setProfileList(JsonConvert.DeserializeObject<List<Utilities.ProfilesData>>(args.GetString(ARGS_PROFILE_LIST)));

            return state;
        }


    }
}
