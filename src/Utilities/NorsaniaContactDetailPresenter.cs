/*
 * Turns a NorsaniaPersonItem into view calls that show or hide each block of a contact detail
 * screen. showPersonDetails walks the blocks in a fixed order: name, address and organisation,
 * phones (with address phone and fax merged in), mobiles, emails, household, custom fields, and
 * the note button. Each block is shown only when it has content and is hidden otherwise.
 */
using System.Collections.Generic;
using System.Text;
using DecoupledUtilities;
namespace Utilities
{
    public class NorsaniaContactDetailPresenter
    {
        public interface IView
        {
            void hidePhoneDetails();

            void hideMobileDetails();

            void hideEmailDetails();

            void hideAddressDetails();

            void hideOrganisation();

            void HideHousehold();

            void HideNoteButton();
            void HideAdditionalInfo();

            void showPhoneDetails(List<NorsaniaContactItem> phones);

            void showMobileDetails(List<NorsaniaContactItem> cells);

            void showEmailDetails(List<NorsaniaContactItem> emails);

            void showAddressDetails(string addressString);

            void showPersonInfo(string personName);

            void showOrganisation(string orgName);

            void ShowHousehold(string houseHoldName);
            void ShowAdditionalInfo(List<NorsaniaPersonCustomField> customFields);

            void SetupNoteButton(bool canCreate, bool canView);
        }

        private readonly NorsaniaContactDetailPresenter.IView view;

        public NorsaniaContactDetailPresenter(NorsaniaContactDetailPresenter.IView view)
        {
            this.view = view;
        }

        /// <summary>
        /// Mutates the passed item by adding address phone and fax entries to item.phone, so a
        /// second call with the same item adds them again.
        /// </summary>
        public void showPersonDetails(NorsaniaPersonItem item) 
        {
            this.showPerson(item);

            //Show this first because errors after details are shown need frame to be redrawn to fix layout
            if (item.address == null)
            {
                // Organisation lives inside the address, so a missing address hides both blocks.
                view.hideAddressDetails();
                view.hideOrganisation();
            }
            else
            {
                this.showAddress(item.address);

                if (string.IsNullOrWhiteSpace(item.address.organisation))
                {
                    view.hideOrganisation();
                }
                else
                {
                    view.showOrganisation(item.address.organisation);
                }

                if (item.phone == null)
                {
                    item.phone = new List<NorsaniaContactItem>();
                }
                //Add the phone number in addrees to show the correct label
                if (!string.IsNullOrWhiteSpace(item.address.phone))
                {
                    // The address phone keeps its own phoneLabel as type, so it shows with that
                    // label in the phone list.
                    item.phone.Add(new NorsaniaContactItem() { type = item.address.phoneLabel, value = item.address.phone });
                }

                if (!string.IsNullOrWhiteSpace(item.address.fax))
                {
                    item.phone.Add(new NorsaniaContactItem() { type = "Fax", value = item.address.fax });
                }

            }

            if (item.phone == null || item.phone.Count == 0)
            {
                view.hidePhoneDetails();
            }
            else
            {
                view.showPhoneDetails(item.phone);
            }

            if (item.cell == null || item.cell.Count == 0)
            {
                view.hideMobileDetails();
            }
            else
            {
                view.showMobileDetails(item.cell);
            }

            if (item.email == null || item.email.Count == 0)
            {
                view.hideEmailDetails();
            }
            else
            {
                view.showEmailDetails(item.email);
            }

            var houseHolds = NorsaniaUtil.ParseConnectedList(item);
            // The household block appears only when the connected list has at least two entries; a
            // single entry is presumably the person alone, so it is hidden.
            if (houseHolds.IsNullOrEmpty() || houseHolds.Count == 1)
            {
                view.HideHousehold();
            }
            else
            {
                var householdName = NorsaniaPersonItem.GetHouseHoldName(item);
                view.ShowHousehold(householdName);
            }

            var customFields = NorsaniaUtil.ParsePersonCustomField(item.personCustomFields);
            if (customFields.IsNullOrEmpty())
            {
                view.HideAdditionalInfo();
            }
            else
            {
                view.ShowAdditionalInfo(customFields);
            }
            // A null notes object or either flag failing ToBool counts as false; the button is set
            // up if either permission is true and hidden only when both are false.
            var canCreate = item.notes?.create.ToBool() ?? false;
            var canView = item.notes?.view.ToBool() ?? false;

            if (canCreate || canView)
            {
                view.SetupNoteButton(canCreate, canView);
            }
            else
            {
                view.HideNoteButton();
            }
        }

        /// <summary>
        /// Joins title, first name and last name through AppendString with a space separator; an
        /// empty result makes no view call, so the name area keeps its prior content.
        /// </summary>
        private void showPerson(NorsaniaPersonItem item)
        {
            var person = new StringBuilder();

            person.AppendString(item.title, " ");
            person.AppendString(item.firstname, " ");
            person.AppendString(item.lastname, " ");

            string personString = person.ToString();

            if (!string.IsNullOrEmpty(personString))
            {
                this.view.showPersonInfo(personString); 
            }
        }

        private void showAddress(NorsaniaAddressItem address)
        {
            StringBuilder addressString = new StringBuilder();
            // Only the formatted address is used; a null, empty or whitespace result hides the
            // block.
            addressString.AppendString(address.formatted, "");

            string resultString = addressString.ToString();
            if (string.IsNullOrWhiteSpace(resultString))
            {
                view.hideAddressDetails();
            }
            else
            {
                view.showAddressDetails(resultString);
            }
        }
    }
}
