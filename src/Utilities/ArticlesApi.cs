/*
 * Builds article URLs with the app type and fetches them in two ways. List and detail calls return
 * observables from ApiUtil. Image and episode lookups run a blocking GET and parse the JSON right
 * away.
 */
using System;
using System.Collections.Generic;

namespace Utilities
{
	public static class ArticlesApi
	{
		public static IObservable<List<NewArticlesModel>> getAllArticlesModelObservable(string channelId)
		{
			// Articles are listed for one channel partner, chosen by channelId.
			return ApiUtil.GetApiCallListObservable<NewArticlesModel>(Constants.api + "/articles?channelPartnerId=" + channelId + "&" + AppTypeConfig.getAppType());
		}

		public static IObservable<NewArticlesModelDetail> getArticlesModelDetailObservable(string id)
		{
			return ApiUtil.GetApiCallObservable<NewArticlesModelDetail>(Constants.api + "/articles/" + id + "?" + AppTypeConfig.getAppType());
		}

		public static NewArticleImage getArticlesModelImage(string contentId)
		{
			// Blocks the calling thread until the GET returns, then parses the result into a
			// NewArticleImage.
			return JsonUtil.ParseObjectFromJson<NewArticleImage>(RestClient.GET(Constants.api + "/articles/image/" + contentId + "?" + AppTypeConfig.getAppType(), 4));
		}

		public static MiniMediaEpisodeNetwork getArticleEpisode(int contentId)
		{
			// Looks up the episode by its content id; like the image lookup, it blocks the calling
			// thread.
			return JsonUtil.ParseObjectFromJson<MiniMediaEpisodeNetwork>(RestClient.GET(Constants.api + "/episode/" + contentId + "?" + AppTypeConfig.getAppType(), 4));
		}
	}
}
