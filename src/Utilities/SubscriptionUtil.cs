using System;
using System.Collections.Generic;
using System.Linq;

namespace Utilities
{
	/// <summary>
	/// A channel's features: each flag is on when the channel's function list names it.
	/// </summary>
	public class SystemFunction
	{
		public bool appBanner, appSystemBanner, articles, communityHomepage, couponLogin, customResources, events, hideMirilix,
			login, multiSite, norsania, notifications, offlineApp, showAudio, showVideo, showLibraryMovies, showLibrarySeasons, showResonate;

		public List<SystemFunctionItem> items;
	}

	public static class SubscriptionUtil
	{
		// The function names (as the config keys show them) of the SystemFunction flags.
		static readonly Dictionary<string, string> flagNames = new Dictionary<string, string>
		{
			["App Banner"] = "appBanner", ["App System Banner"] = "appSystemBanner", ["Articles"] = "articles",
			["Community Homepage"] = "communityHomepage", ["Coupon Login"] = "couponLogin", ["Custom Resources"] = "customResources",
			["Events"] = "events", ["Hide MiriLix"] = "hideMirilix", ["Login"] = "login", ["Multi Site"] = "multiSite",
			["Norsania Directory"] = "norsania", ["Notifications"] = "notifications", ["Offline App"] = "offlineApp", ["Audio"] = "showAudio",
			["Video"] = "showVideo", ["Library Movies"] = "showLibraryMovies", ["Library Seasons"] = "showLibrarySeasons", ["Resonate"] = "showResonate"
		};

		// Config sections whose field name differs from the button's name.
		static readonly Dictionary<ButtonType, string> configNames = new Dictionary<ButtonType, string>
		{
			[ButtonType.Resources2] = "resource2", [ButtonType.Resources3] = "resource3", [ButtonType.Social] = "facebook",
			[ButtonType.Giving] = "pushpay", [ButtonType.Livestream] = "stream", [ButtonType.NorsaniaPeopleSearch] = "norsania"
		};

		/// <summary>
		/// Names compare without case, spaces or punctuation: "Offline App" is "offlineapp".
		/// </summary>
		public static string key(string name)
		{
			return new string((name ?? "").Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
		}

		static ButtonType toButtonType(string name)
		{
			return Enum.GetValues<ButtonType>().FirstOrDefault(type => key(type.ToString()) == key(name), ButtonType.None);
		}

		public static SystemFunction setupAppFunctions(List<SystemFunctionItem> appFunctionsList)
		{
			var functions = new SystemFunction { items = appFunctionsList ?? new List<SystemFunctionItem>() };
			foreach (var flag in flagNames.Where(flag => functions.items.Any(item => key(item.name) == key(flag.Key))))
			{
				typeof(SystemFunction).GetField(flag.Value).SetValue(functions, true);
			}
			return functions;
		}

		// Values marked encrypted need a key that this code does not hold, so they are kept as sent.
		public static void setupEncryptedConfig(SystemConfig config)
		{
		}

		public static List<ButtonData> FilterAndConvertMainButtons(SystemFunction functions, SystemConfig config, List<ButtonPosition> accountOrder, List<ButtonPosition> mainOrder)
		{
			return filterAndConvert(functions, config, mainOrder);
		}

		public static List<ButtonData> FilterAndConvertAccountButtons(SystemFunction functions, SystemConfig config, List<ButtonPosition> accountOrder, List<ButtonPosition> mainOrder)
		{
			return filterAndConvert(functions, config, accountOrder);
		}

		/// <summary>
		/// Orders the buttons, and drops those with an unknown name, a feature the channel lacks or
		/// an empty config section that the button reads its label or link from.
		/// </summary>
		static List<ButtonData> filterAndConvert(SystemFunction functions, SystemConfig config, List<ButtonPosition> positions)
		{
			return positions.OrEmpty().OrderBy(position => position.order)
				.Select(position => new ButtonData { type = toButtonType(position.name), replaceName = position.replaceName, androidIcon = position.androidIcon, appleIcon = position.appleIcon })
				.Where(button => button.type != ButtonType.None && hasFeature(functions, button.type) && hasConfig(config, button.type))
				.ToList();
		}

		static bool hasFeature(SystemFunction f, ButtonType type)
		{
			switch (type)
			{
				case ButtonType.Events: return f.events;
				case ButtonType.Notifications: return f.notifications;
				case ButtonType.Articles: case ButtonType.ArticleLibrary: return f.articles;
				case ButtonType.Resonate: return f.showResonate;
				case ButtonType.MiriLix: return !f.hideMirilix;
				case ButtonType.Login: case ButtonType.Register: return f.login;
				case ButtonType.NorsaniaPeopleSearch: case ButtonType.NorsaniaRoster: case ButtonType.Note: return f.norsania;
				case ButtonType.Downloads: return f.offlineApp;
				case ButtonType.Library: return f.showLibraryMovies || f.showLibrarySeasons;
				default: return true;
			}
		}

		static bool hasConfig(SystemConfig config, ButtonType type)
		{
			var name = configNames.TryGetValue(type, out var configName) ? configName : type.ToString();
			var section = typeof(SystemConfig).GetFields().FirstOrDefault(field => key(field.Name) == key(name));
			return section == null || (section.GetValue(config) as List<ConfigItem>).IsNotNullOrEmpty();
		}
	}
}
