/*
 * Drives a note edit screen against the Norsania notes API. It loads the note settings and, when
 * asked, the group list into selector views, and it saves or deletes a note. Each public action
 * runs its private task through NorsaniaUtil.CheckTokenBeforeTask, which either refreshes an
 * expired token first or shows the login message. Each task shows progress, posts failures to
 * ErrorBus and hides progress in its finally block. The loaded settings and groups are kept in
 * public properties that ValidateNoteInput later indexes, so validation depends on those loads
 * having completed.
 */
using DecoupledUtilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Auth;

namespace Utilities
{
    public class NorsaniaNoteEditPresenter : BasePresenter
    {
        /// <summary>
        /// Path suffixes appended to the configured base URL. Deletion builds its URL from a
        /// literal that equals NOTE_ITEM_URL followed by a slash.
        /// </summary>
        private const string NOTE_LIST_SETTINGS_URL_SUFFIX = "/apiv2/notes/settings";
        private const string NOTE_GROUP_LIST_URL_SUFFIX = "/apiv2/groups/flatlist";
        private const string NOTE_ITEM_URL = "/apiv2/notes";

        private readonly IView view;
        private readonly Xamarin.Auth.Account account;
        private readonly string baseUrl;
        private readonly NorsaniaNoteItem noteItem;
        private NorsaniaAccountStoreInterface accountStoreInterface;
        private IPreferenceHelper prefHelper;

        public NorsaniaNoteSettings NorsaniaNoteSettings { get; set; }
        public List<NorsaniaNoteGroupItem> NorsaniaNoteGroups { get; set; }

        /// <summary>
        /// A null noteItem means a new note: only the delete button is hidden, and the save button
        /// is left as the view has it. For an existing note, each button is set up only when its
        /// permission is exactly "Y" and is hidden otherwise.
        /// </summary>
        public NorsaniaNoteEditPresenter(IView view, NorsaniaAccountStoreInterface accountStoreInterface, IPreferenceHelper prefHelper, NorsaniaNoteItem noteItem = null)
        {
            this.view = view;
            // Always reads the first norsania config entry, so construction throws if that list is
            // empty.
            this.baseUrl = NavDelegate.getInstance().config.norsania[0].configValue;
            this.noteItem = noteItem;
            this.accountStoreInterface = accountStoreInterface;
            this.account = accountStoreInterface.GetAccount();
            this.prefHelper = prefHelper;

            // Starts the settings load before the buttons are set up. The load carries on after
            // its first await, so the buttons may be configured before the selectors are filled.
            FetchNoteSettings();

            if (noteItem == null)
            {
                view.HideDeleteButton();
                return;
            }
            if (noteItem.permissions.delete != "Y")
            {
                view.HideDeleteButton();
            }
            else
            {
                view.SetupDeleteButton("Delete");
            }
            if (noteItem.permissions.edit != "Y")
            {
                view.HideSaveButton();
            }
            else
            {
                view.SetupSaveButton("Save");
            }
        }

        /// <summary>
        /// The constructor loads only the settings; FetchGroupList must be called separately before
        /// NorsaniaNoteGroups is set.
        /// </summary>
        public void FetchNoteSettings()
        {
            NorsaniaUtil.CheckTokenBeforeTask(
                baseUrl, accountStoreInterface, prefHelper, FetchNoteSettingsOnly,
                view.showLoginMessage);
        }

        public void FetchGroupList()
        {
            NorsaniaUtil.CheckTokenBeforeTask(
                baseUrl, accountStoreInterface, prefHelper, FetchGroupListOnly,
                view.showLoginMessage);
        }

        /// <summary>
        /// An empty or null noteId creates a new note, and any other value updates that note; see
        /// SaveNoteOnly.
        /// </summary>
        public void SaveNote(NorsaniaNoteCreate norsaniaNoteCreate, string noteId)
        {
            NorsaniaUtil.CheckTokenBeforeTask(
                baseUrl, accountStoreInterface, prefHelper, () => SaveNoteOnly(norsaniaNoteCreate, noteId),
                view.showLoginMessage);
        }

        public void DeleteNote(string noteId)
        {
            NorsaniaUtil.CheckTokenBeforeTask(
                baseUrl, accountStoreInterface, prefHelper, () => DeleteNoteOnly(noteId),
                view.showLoginMessage);
        }

        private async Task FetchNoteSettingsOnly()
        {
            view.showProgress();
            var url = baseUrl + NOTE_LIST_SETTINGS_URL_SUFFIX;

            try
            {
                NorsaniaNoteSettings = await OAuth2RequestUtil.GetOAuth2RequestAsync<NorsaniaNoteSettings>(url, null, account);
                // Set up note type selector
                var selectedPos = NorsaniaNoteSettings.noteTypes.FindIndex(
                    (noteTypeItem) => noteTypeItem.id == noteItem?.noteType?.id);
                // Each selector gets -1 from FindIndex when nothing matches. This also happens for
                // every selector with a new note, because the noteItem?. chains yield null in each
                // comparison.
                view.SetupNoteTypeSelector(NorsaniaNoteSettings.noteTypes, selectedPos);

                // Set up note color selector
                selectedPos = NorsaniaNoteSettings.colorCodes.FindIndex(
                    (colorItem) => colorItem.code == "#" + noteItem?.colorCode?.code);
                // The note's stored color code is compared with a "#" prefix added, so a note code
                // of "FF0000" matches a settings entry of "#FF0000".
                view.SetupNoteColorSelector(NorsaniaNoteSettings.colorCodes, selectedPos);

                // Set up note for selector
                selectedPos = NorsaniaNoteSettings.forTypes.FindIndex(
                    (forItem) => forItem.text.EqualIgnoreCase(noteItem?.forType?.text));
                view.SetupNoteForSelector(NorsaniaNoteSettings.forTypes, selectedPos);

                // ValidateNoteInput relies on this order of me, group, anyone: it treats index 1
                // as group and accepts indices 0 to 2.
                var visibilityType = new List<string>()
                {
                    "me",
                    "group",
                    "anyone",
                };

                // Set up visibility to selector
                selectedPos = visibilityType.FindIndex(
                    (visibility) => visibility == noteItem?.visibleTo?.type);
                view.SetupVisibilitySelector(visibilityType, selectedPos);
            }
            catch (Exception e)
            {
                ErrorBus.PostThirdPartyError(e);
            }
            finally
            {
                view.hideProgress();
            }
        }

        private async Task FetchGroupListOnly()
        {
            view.showProgress();
            var url = baseUrl + NOTE_GROUP_LIST_URL_SUFFIX;

            try
            {
                var noteGroup = await OAuth2RequestUtil.GetOAuth2RequestAsync<NorsaniaNoteGroup>(url, null, account);
                // Filter out groups without permission to see
                noteGroup.groups.RemoveAll((groupItem) => { return !groupItem.canVisibleTo.ToBool(); });
                // Groups whose canVisibleTo is not true are removed before the list is stored, so
                // selector positions and ValidateNoteInput's groupIndex count only the remaining
                // groups.
                NorsaniaNoteGroups = noteGroup.groups;
                // Set up note group selector
                var selectedPos = NorsaniaNoteGroups.FindIndex(
                    (groupItem) => groupItem.id == noteItem?.visibleTo?.groupId);
                view.SetupGroupSelector(NorsaniaNoteGroups, selectedPos);
            }
            catch (Exception e)
            {
                ErrorBus.PostThirdPartyError(e);
            }
            finally
            {
                view.hideProgress();
            }
        }

        /// <summary>
        /// Both create and update are sent as POSTs. An update goes to /apiv2/notes/{noteId} with a
        /// NorsaniaNoteUpdate built from the create payload, while a create goes to /apiv2/notes
        /// with the payload itself. OnSaveSuccess runs only when the request does not throw.
        /// </summary>
        private async Task SaveNoteOnly(NorsaniaNoteCreate norsaniaNoteCreate, string noteId)
        {
            view.showProgress();
            var url = baseUrl + NOTE_ITEM_URL;
            var isUpdate = noteId.IsNotNullOrEmpty();
            if (isUpdate)
            {
                url = url + "/" + noteId;
            }

            try
            {
                if (isUpdate)
                {
                    var data = new NorsaniaNoteUpdate(norsaniaNoteCreate);
                    await OAuth2RequestUtil.PostOAuth2RequestAsync(url, data, account);
                }
                else
                {
                    await OAuth2RequestUtil.PostOAuth2RequestAsync(url, norsaniaNoteCreate, account);
                }
                view.OnSaveSuccess();
            }
            catch (Exception e)
            {
                ErrorBus.PostThirdPartyError(e);
            }
            finally
            {
                view.hideProgress();
            }
        }

        /// <summary>
        /// OnDeleteSuccess runs only when the DELETE request completes without throwing; any
        /// failure goes to ErrorBus instead.
        /// </summary>
        private async Task DeleteNoteOnly(string noteId)
        {
            view.showProgress();
            var url = baseUrl + "/apiv2/notes/" + noteId;

            try
            {
                await OAuth2RequestUtil.DeleteOAuth2RequestAsync(url, null, account);
                view.OnDeleteSuccess();
            }
            catch (Exception e)
            {
                ErrorBus.PostThirdPartyError(e);
            }
            finally
            {
                view.hideProgress();
            }
        }

        /// <summary>
        /// Checks every field and gathers all failing messages into one dialog instead of stopping
        /// at the first. For example, forTypeIndex -1 together with empty content shows two
        /// messages and returns false.
        /// </summary>
        public bool ValidateNoteInput(int forTypeIndex, int visibleToIndex, int groupIndex, string content)
        {
            StringBuilder builder = new StringBuilder();
            bool isValid = true;

            // Throws if the note settings have not loaded yet, because NorsaniaNoteSettings is
            // still null.
            if (forTypeIndex < 0 || forTypeIndex >= NorsaniaNoteSettings.forTypes.Count)
            {
                builder.AppendStringInNewLineIfNotEmpty("Please select who this note is for.");
                isValid = false;
            }

            if (visibleToIndex < 0 || visibleToIndex >= 3)
            {
                builder.AppendStringInNewLineIfNotEmpty("Please select the visibility of this note.");
                isValid = false;
            }
            else if (visibleToIndex == 1)
            {
                // The group choice is checked only for visibility index 1. It reads
                // NorsaniaNoteGroups, which stays null until FetchGroupList has completed.
                if (groupIndex < 0 || groupIndex >= NorsaniaNoteGroups.Count)
                {
                    builder.AppendStringInNewLineIfNotEmpty("Please select which group is able to see this note.");
                    isValid = false;
                }
            }

            if (content.IsNullOrEmpty())
            {
                builder.AppendStringInNewLineIfNotEmpty("Please enter some text for the note.");
                isValid = false;
            }

            if (!isValid)
            {
                view.showDefaultDialog("Error", builder.ToString());
            }

            return isValid;
        }

        /// <summary>
        /// Each selector setup call receives the full list and the preselected index, which is -1
        /// when no item matches.
        /// </summary>
        public interface IView : IBaseView, IProgressView
        {
            void SetupNoteTypeSelector(List<NorsaniaNoteTypeItem> typeItems, int selectedPos);
            void SetupNoteColorSelector(List<NorsaniaNoteColorCodeItem> colorItems, int selectedPos);
            void SetupNoteForSelector(List<NorsaniaNoteForItem> forItems, int selectedPos);
            void SetupVisibilitySelector(List<string> visibilityItems, int selectedPos);
            void SetupGroupSelector(List<NorsaniaNoteGroupItem> groupItems, int selectedPos);
            void SetupDeleteButton(string buttonText);
            void SetupSaveButton(string buttonText);
            void HideSaveButton();
            void HideDeleteButton();
            void OnDeleteSuccess();
            void OnSaveSuccess();
            void showLoginMessage();
        }
    }
}
