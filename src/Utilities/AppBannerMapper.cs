/*
 * Maps banner records from the API shape, which has an id and large/medium image URLs, into the
 * presenter shape. The id is kept and the large image URL is wrapped in an API-typed FilePath; a
 * null images object gives a null url.
 */
using System.Collections.Generic;

namespace Utilities
{
    public class AppBanner
    {
        public FilePath path;

        public string id;
    }


    public class AppBannerNao
    {
        public AppBannerOptionNao images;
        public string id;
    }

    public class AppBannerOptionNao
    {
        public string large;
        public string medium;
    }

    public static class AppBannerMapper
    {
        public static AppBanner apiToPresenter(AppBannerNao nao)
        {
            return new AppBanner
            {
                path = new FilePath
                {
                    type = FilePathType.Api,
                    url = nao.images?.large
                },
                id = nao.id,
            };
        }

        /// <summary>
        /// Maps only the first element and returns it; an empty list yields null.
        /// </summary>
        public static AppBanner apiToPresenter(List<AppBannerNao> naos)
        {
            foreach (var mod in naos)
            {
                return apiToPresenter(mod);
            }
            return (null);
        }
    }
}
