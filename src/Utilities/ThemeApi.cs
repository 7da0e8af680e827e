/*
 * Fetches a channel's theme and trims its tiles to the functions the channel has. Tile and
 * function names are compared through SubscriptionUtil.key, so only keys need to match. The theme
 * type is filled in from its numeric id before any subscriber sees the theme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
	public static class ThemeApi
	{
		/// <summary>
		/// Keeps the tiles of the channel's functions, in order.
		/// </summary>
		public static IObservable<ThemeModel> getThemeObs(string channelId, List<SystemFunctionItem> functionItems)
		{
			// The function keys are computed once, when the method is called, not each time the
			// observable runs.
			var functions = functionItems.OrEmpty().Select(item => SubscriptionUtil.key(item.name)).ToList();
			return ApiUtil.GetApiCallObservable<ThemeModel>(Constants.api + "/theme/" + channelId + "?" + AppTypeConfig.getAppType())
				.Do(theme =>
				{
					// The numeric theme type id is cast to the ThemeType enum.
					theme.type = (ThemeType)theme.themeTypeId;
					// A tile stays only if its key matches a function key. OrderBy is stable, so
					// tiles with the same order value keep the server's order.
					theme.themeTiles = theme.themeTiles.OrEmpty().Where(tile => functions.Contains(SubscriptionUtil.key(tile.systemFunctionName))).OrderBy(tile => tile.order).ToList();
				});
		}
	}
}
