/*
 * Shows service times for a channel by fetching its sites and then, only if there are any,
 * fetching services for those sites; both subscriptions are registered with the base presenter.
 */
using System;
using System.Collections.Generic;
using DecoupledUtilities;

namespace Utilities
{
	public class ServicesPresenter : BasePresenter
	{
		private ServicesPresenter.IVIew view;
		
		public ServicesPresenter (ServicesPresenter.IVIew view)
		{
			this.view = view;
		}
		
		public void loadServices(string channelId){
			view.showProgress();
			
			var observable = ChannelRepository.Instance.getChannelSites(channelId);
			addSubscription(observable.applySchedulers().Subscribe(orgData => {
				// Progress is hidden as soon as the sites arrive, before any service times are
				// fetched.
				view.hideProgress();
				
				var orgSites = orgData.sites;
	            // Null or empty sites end here, so the services request never starts.
	            if (orgSites.IsNullOrEmpty())
	            {
	                view.showEmptyServiceMessage();
	                return;
	            }
					
				var sub = ServiceApi.getChurchServicesObservable(orgSites).applySchedulers().Subscribe(services => {
				   if(services.IsNullOrEmpty()){
					    view.showEmptyServiceMessage();
					   return;
				   }
				   
				   view.ShowServices(orgSites, services);
				});
				addSubscription(sub);
			}, (Exception error) =>{
				view.hideProgress();
				ErrorBus.postEvent(error);
			}));
		}
		
		public interface IVIew: BasePresenter.IBaseView, BasePresenter.IProgressView{
			void ShowServices(List<OrgSite> sites, List<ServiceTime> serviceTimes);
			void showEmptyServiceMessage();
		}
	}
}
