/*
 * Drives one page of a channel's home carousel: loadBanner shows or hides a single banner, and
 * loadCarousels streams carousel rows into the view for the page number fixed at construction.
 */
using System;

namespace Utilities
{
	public class HomeCarouselPresenter : BasePresenter
	{
		IView view;
        SystemFunction functions;
        SystemConfig config;
		/// <summary>
		/// Page number passed to every carousel row request; it is not changed after construction.
		/// </summary>
		int _currentPage;

		public HomeCarouselPresenter(IView view, SystemFunction functions, SystemConfig config, int currentPage)
        {
			this.view = view;
		    this.functions = functions;
		    this.config = config;
		    _currentPage = currentPage;
		}

		public void loadBanner(string channelId) {
			
			var obs = ChannelRepository.Instance.getAppBanner(this.functions, this.config, channelId);

            RxUtil.applySchedulers(obs)
                .Subscribe(banner =>
                {
                    var bannerUrl = banner?.path?.Path;
                    // A null banner, a null path or an empty path hides the banners, and so does
                    // any error from the banner request.
                    if (string.IsNullOrEmpty(bannerUrl))
                    {
                        view.hideBanners();
                        return;
                    }
                    view.showBanner(banner);
                }, error => view.hideBanners());
		}

		public void loadCarousels(string channelId, string profileId)
		{
            var obs = CarouselApi.getCarouselRowObservable(
			    channelId, 
			    this._currentPage, 
			    profileId);

			// Rows are added one per emission, and only completion of the stream hides the loading
			// indicator.
			addSubscription(
                RxUtil.applySchedulers(obs)
                .Subscribe(row =>
                {
                    this.view.addRowToCarousel(row);
                }, () =>
                {
                    this.view.hideCarouselLoading();
                })
			);
		}
	
		public interface IView: BasePresenter.IBaseView, BasePresenter.IProgressView
		{
			void hideCarouselLoading();
			void addRowToCarousel(StandardCarouselRow row);
			void showBanner(AppBanner banner);
			void hideBanners();
		}
	}
}
