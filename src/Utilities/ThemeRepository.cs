/*
 * Loads a channel's theme through a lazily created singleton. Online it calls ThemeApi with the
 * given function items and saves each emitted theme to a per-channel file cache; offline it
 * returns the cached theme, and the function items go unused.
 */
namespace Utilities
{
	using System;
	using System.Collections.Generic;
	using System.Reactive;
	using System.Reactive.Linq;
	using System.Reactive.Disposables;
	using Utilities.FileStore;

	public class ThemeRepository : IThemeRepository
	{
		private static ThemeRepository instance = null;

		public static ThemeRepository Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ThemeRepository();
				}
				return instance;
			}
		}

		private ThemeRepository()
		{
		}

		public IObservable<ThemeModel> getTheme(string channelId,List<SystemFunctionItem> functionItems)
		{
			ThemeFileStore cache = new ThemeFileStore(channelId);

			if (InternetCheck.hasInternet())
			{
				return ThemeApi.getThemeObs(channelId, functionItems).Do(theme =>
				{
					cache.put(theme);
				});
			}
			else
			{
				return cache.get();
			}
		}
	}
}
