
/*
 * Holds image-URL containers for API models and builds FilePath-based variants of posters and
 * banners. The four-argument and two-argument builders wrap every size with FilePath.FromApiUrl.
 * The single-argument overloads wrap one local path with FilePath.FromFile and leave every other
 * size null.
 */
namespace Utilities
{
    public class Posters
    {
        public string large;
        public string thumb;
        public string normal;
        public string retina;
    }

    public class Banners
    {
        public string large;
        public string medium;
    }

    public class Classification
    {
        public string large;
        public string mobile;
    }

    public class CarouselImage{
        public string retina;
        public string mobile;
    }

    /// <summary>
    /// Has the same slots as Posters, but each one is a FilePath, built by the methods below from
    /// either an API URL or a local file path.
    /// </summary>
    public class FilePathPosters{
        public FilePath large;
        public FilePath thumb;
        public FilePath normal;
        public FilePath retina;
    }

    public class FilePathBanners{
        public FilePath large;
        public FilePath medium;
    }

    public static class ImageModelUtil{
        public static FilePathPosters GenerateFilePathPosters(string largeUrl, string retinaUrl, string normalUrl, string thumbUrl)
        {
            return new FilePathPosters
            {
                large = FilePath.FromApiUrl(largeUrl),
                retina = FilePath.FromApiUrl(retinaUrl),
                normal = FilePath.FromApiUrl(normalUrl),
                thumb = FilePath.FromApiUrl(thumbUrl),
            };
        }

        public static FilePathBanners GenerateFilePathBanners(string largeUrl, string mediumUrl)
        {
            return new FilePathBanners
            {
                large = FilePath.FromApiUrl(largeUrl),
                medium = FilePath.FromApiUrl(mediumUrl),
            };
        }

        /// <summary>
        /// Only normal is set here, so readers of the result must handle null large, thumb and
        /// retina.
        /// </summary>
        public static FilePathPosters GenerateFilePathPosters(string normalLocalPath)
        {
            return new FilePathPosters
            {
                normal = FilePath.FromFile(normalLocalPath),
            };
        }
        /// <summary>
        /// Only large is filled; medium stays null.
        /// </summary>
        public static FilePathBanners GenerateFilePathBanners(string largeLocalPath)
        {
            return new FilePathBanners
            {
                large = FilePath.FromFile(largeLocalPath),
            };
        }

		/// <summary>
		/// Sets mobile only and leaves large null.
		/// </summary>
		public static Classification GenerateClassification(string mobileUrl)
		{
			return new Classification
            {
                mobile = mobileUrl,
            };
		}
    }
}
