/*
 * Holds what the second profile container shows and round-trips it through an Android Bundle. The
 * container shows nothing, an edit form, an add form or a profile's viewing history. The form
 * model and the history go in as JSON and the profile name as a string. The picture bytes in the
 * form model go in as a separate byte array. Restoring first loads every field and then applies
 * the state with the matching setter.
 */
using System.Collections.Generic;
using Android.OS;
using Newtonsoft.Json;
using Utilities;

namespace FenveRa
{
    public class ProfileContainerTwoState
    {
        public enum SelectedState
        {
            Empty,
            EditProfile,
            AddProfile,
            ViewingHistory
        }

        public SelectedState currentState;
        public EditProfileFormModel formData;
        public List<EntitlementItem> viewingHistory;
        public string profileName;

        private const string ARGS_CONTAINER_STATE = "args_container_state";
        private const string ARGS_FORM_DATA = "args_profile_state";
        private const string ARGS_VIEWING_HISTORY = "args_viewing_history";
        private const string ARGS_PROFILE_NAME = "args_profile_name";
        /// <summary>
        /// The form's picture bytes are kept under their own key and put back on the form model
        /// after it is restored.
        /// </summary>
        private const string ARGS_DP_BYTE_ARRAY = "args_dp_byte_array";

        public void updateFormData(EditProfileFormModel formData) {
            this.formData = formData;
        }

        public void updateViewingHistory(List<EntitlementItem> viewingHistory) {
            this.viewingHistory = viewingHistory;
        }

        /// <summary>
        /// setStateEmpty and setStateAdd change only currentState, so any earlier form data,
        /// history and profile name stay on the object and are saved with it.
        /// </summary>
        public void setStateEmpty() {
            currentState = SelectedState.Empty;
        }

        public void setStateEdit(EditProfileFormModel formData) {
            currentState = SelectedState.EditProfile;
            this.formData = formData;
        }

        public void setStateAdd() {
            currentState = SelectedState.AddProfile;
        }

        public void setStateViewingHistory(List<EntitlementItem> viewingHistory, string profileName) {
            currentState = SelectedState.ViewingHistory;
            this.viewingHistory = viewingHistory;
            this.profileName = profileName;
        }

        public static Bundle addStateToBundle(Bundle args, ProfileContainerTwoState state) {
            args.PutInt(ARGS_CONTAINER_STATE, (int)state.currentState);
            args.PutString(ARGS_FORM_DATA, JsonConvert.SerializeObject(state.formData));
            args.PutString(ARGS_VIEWING_HISTORY, JsonConvert.SerializeObject(state.viewingHistory));
            args.PutString(ARGS_PROFILE_NAME, state.profileName);
            // A null formData writes a null byte array here, and the JSON entry reads back as
            // null.
            args.PutByteArray(ARGS_DP_BYTE_ARRAY, state.formData?.dpByteArray);
            return args;
        }

        public static ProfileContainerTwoState getStateFromBundle(Bundle args) {
            ProfileContainerTwoState state = new ProfileContainerTwoState();
            // Expects a bundle filled by addStateToBundle; all fields are restored before the
            // switch, whatever the saved state.
            state.formData = JsonConvert.DeserializeObject<EditProfileFormModel>(
                args.GetString(ARGS_FORM_DATA));
            // The bytes are reattached only when a form model came back. Without one they are
            // dropped.
            if (state.formData != null)
                state.formData.dpByteArray = args.GetByteArray(ARGS_DP_BYTE_ARRAY);
            state.profileName = args.GetString(ARGS_PROFILE_NAME);
            state.viewingHistory = JsonConvert.DeserializeObject<List<Utilities.EntitlementItem>>(
                args.GetString(ARGS_VIEWING_HISTORY));
            // The cases follow the enum order Empty=0, EditProfile=1, AddProfile=2,
            // ViewingHistory=3. Cases 1 and 3 pass back values already loaded above, so only
            // currentState changes. A missing key reads as 0, giving Empty.
            switch (args.GetInt(ARGS_CONTAINER_STATE)) {
                case 0:
                    state.setStateEmpty();
                    break;
                case 1:
                    state.setStateEdit(state.formData);
                    break;
                case 2:
                    state.setStateAdd();
                    break;
                case 3:
                    state.setStateViewingHistory(state.viewingHistory, state.profileName);
                    break;
            }
            return state;
        }
    }
}
