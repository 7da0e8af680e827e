/*
 * Fills a channel's media screen from two independent streams, latest episodes and carousel rows,
 * and registers both subscriptions with the base presenter.
 */
using System;
using System.Collections.Generic;

namespace Utilities
{
	public class MediaPresenter:BasePresenter
	{
		private MediaPresenter.IView view;
		
		public MediaPresenter (MediaPresenter.IView view)
		{
			this.view = view;
		}
		
		public void LoadMedia(string channelId){
			view.showProgress();

			var latestObservable = MiniMediaRepository.Instance.getLatestEpisodes(channelId);
			// An empty episode list shows a fixed message in place of the list.
			addSubscription(latestObservable.applySchedulers().Subscribe(episodes =>{
		          if(episodes.Count == 0)
		               view.showEmptyMediaMessage("There is presently no media available.");
		          else
		               view.showEpisodes(episodes);
			}));

			var carouselObservable = CarouselApi.getMiniMediaCarouselObservable(channelId);
			// Each emitted row is appended as it arrives, and the progress indicator is hidden
			// only when the carousel stream completes, not when episodes arrive.
			addSubscription(carouselObservable.applySchedulers().Subscribe(row =>{
				view.addCarousel(row);
			}, () => view.hideProgress()));
		}
		
		public interface IView: BasePresenter.IBaseView, BasePresenter.IProgressView{
			void showEpisodes (List<MiniMediaEpisode> episodes);
			void showEmptyMediaMessage (string message);
			
			void addCarousel(StandardCarouselRow row);
		}
	}
}
