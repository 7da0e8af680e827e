using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

namespace Utilities
{
	/// <summary>
	/// Shared by the account forms whose fields the channel describes.
	/// </summary>
	public class DynamicAccountBasePresenter : BasePresenter
	{
		// These fields are the account's own properties rather than attributes.
		public static readonly int[] REQUIRED_ATTR_LIST = Enum.GetValues<MandatoryDynamicFieldIds>().Select(id => (int)id).ToArray();

		public virtual bool IncludeEmail()
		{
			return true;
		}

		/// <summary>
		/// The channel's form fields; the password fields only when includePassword is set. A field's
		/// type comes from its attribute name ("country", "phone", ...), or Text.
		/// </summary>
		public IObservable<List<DynamicRegisterField>> fetchFieldObservable(string channelId, bool includePassword)
		{
			return VodRegisterApi.getDynamicFields(channelId).Select(rawFields => rawFields
				.Where(raw => includePassword || (raw.attributeId != (int)MandatoryDynamicFieldIds.Password && raw.attributeId != (int)MandatoryDynamicFieldIds.ConfirmPassword))
				.Select(raw => new DynamicRegisterField
				{
					attributeId = raw.attributeId,
					attributeName = raw.attributeName,
					isRequiredField = !raw.optional,
					label = raw.displayName,
					type = Enum.TryParse(raw.attributeName, true, out DynamicRegisterFieldType type) ? type : DynamicRegisterFieldType.Text
				}).ToList());
		}
	}
}
