/*
 * Loads up to ten recent media episodes for a channel and hands them to a view, or hides the media
 * section. showArticlesMedia subscribes to the source that getMediaObs chooses, and handleMedia
 * trims the result. With neither audio nor video enabled, the source is an empty list, so the
 * section is hidden.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Utilities;

namespace Utilities {
    public class NewArticlesPresenter {
        private IView view;

        public NewArticlesPresenter(IView view)
        {
            this.view = view;
        }

        /**
         * get medias and filters it
         * */
        public void showArticlesMedia(SystemFunction functions,string channelId) {
            // A failed media request hides the media section, as an empty list does.
            getMediaObs(functions,channelId).applySchedulers().Subscribe((episodes) => {
                handleMedia(episodes);

            }, error => view.hideMedia());



        }

        /// <summary>
        /// An empty list hides the section. Otherwise the first min(count, 10) episodes go to the
        /// view: for example, 25 episodes give GetRange(0, 10) and 4 give GetRange(0, 4).
        /// </summary>
        private void handleMedia(List<MiniMediaEpisode> episodes)
        {
            if(episodes.Count == 0){
                view.hideMedia();
                return;
            }
            //gets only the first 10 items
            List<MiniMediaEpisode> episodeList;
            if (episodes.Count < 10)
            {
                episodeList = episodes.GetRange(0, episodes.Count);
            }
            else {
                episodeList = episodes.GetRange(0, 10);
            }
            
            view.showMedia(episodeList);
        }

        /// <summary>
        /// With audio or video on, the internet check decides the source: the latest episodes when
        /// online, or the downloaded ones when offline.
        /// </summary>
        private IObservable<List<MiniMediaEpisode>> getMediaObs(SystemFunction functions, string channelId)
        {
            if (functions.showAudio || functions.showVideo)
            {
                
                if (InternetCheck.hasInternet())
                {
                    return MiniMediaRepository.Instance.getLatestEpisodes(channelId);
                }
                else
                {
                    return MiniMediaRepository.Instance.getDownloadedEpisodes(channelId);
                }
            }
            else
            {
                return Observable.Return(new List<MiniMediaEpisode>());
            }
        }

        public interface IView
        {
            void showMedia( List<MiniMediaEpisode> episodes);
            void hideMedia();
        }
    }
}
