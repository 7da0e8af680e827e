/*
 * Presenter for the order list screen; it reads and changes the shared GbOrderStateSingleton and
 * drives the view. sendOrder pushes the order into a subject whose pipeline is set up in the
 * constructor. That pipeline debounces the order, checks that its store still appears among the
 * group location's stores, and submits it. A success clears the stored order and goes home, and a
 * failure shows a dialog. init fills the screen and loads any extra order attributes, and
 * setupConfirmDialog checks the order before the confirm dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using DecoupledUtilities;

namespace Utilities
{
    public class GbOrderListPresenter : BasePresenter
    {
        private IView view;

        private string channelId;

        public GbOrderListPresenter(IView view, string channelId)
        {
            this.view = view;
            this.channelId = channelId;

            orderSendSubject = new Subject<GbOrder>();

            // Throttle here is a debounce: an order passes only after one second with no newer
            // one. For example, taps at 0 s and 0.5 s send one order, the second, at about 1.5 s.
            addSubscription(orderSendSubject
                            .Throttle(TimeSpan.FromSeconds(1))
                            .applySchedulers()
                            .SelectMany(order => LocatorApi.GetLocationsFromRegion(
                                            GbOrderStateSingleton.Instance.getLocation().Item2.id).SelectMany(
                                            stores => Observable.Return((stores, order))))
                            .SelectMany(tuple =>
                            {
                                bool isValid = false;
                                // The order is valid only if its storeId matches the id of some
                                // returned store; an empty store list always fails.
                                foreach (var item in tuple.Item1)
                                {
                                    if (item.id == tuple.Item2.storeId)
                                    {
                                        isValid = true;
                                        break;
                                    }
                                }

                                // Progress is hidden once the store check is done, on both paths;
                                // the Do and Subscribe handlers hide it again.
                                view.hideProgress();
                                if (isValid)
                                {
                                    return TalvevoApi.getOrderObs(tuple.Item2);
                                }

                                return Observable.Throw<Unit>(new Exception("Store no longer exists."));
                            })
                            .Do(unit => { }, ex =>
                                {
                                    view.hideProgress();
                                    view.showDefaultDialog("Order failed", "Sorry, something went wrong with your order.");
                                })
                            // A failed order ends this subscription; Retry subscribes to the subject
                            // again, so a later order is still sent (the failed one is not resent).
                            .Retry()
                            .Subscribe(
                                unit =>
                                {
                                    view.hideProgress();
                                    view.showDefaultDialog("Thanks For Your Order",
                                                           "We will prepare your order for pickup and notify you when it's ready for pickup.");
                                    GbOrderStateSingleton.Instance.clearData();
                                    view.goToHomePage();
                                }));
        }

        /// <summary>
        /// Fills the screen from the shared order state. Extra attributes are fetched only when the
        /// state has none yet; otherwise the cached list is shown.
        /// </summary>
        public void init()
        {
            var state = GbOrderStateSingleton.Instance;
            var extraAttributes = state.extraAttributes;

            var products = state.getOrders();
            if (products.Count > 0)
            {
                view.showOrderList(products);
            }
            else
            {
                view.showEmptyOrderMessage();
            }

            var (currentLocation, groupLocation) = state.getLocation();

            // The order's own store, the one getOrderForApi sends, is shown and saved as the favourite.
            if (currentLocation != null && groupLocation != null)
            {
                view.showLocation(currentLocation.name + ", " + groupLocation.name);
                TalvevoApi.SaveFavouriteStore(currentLocation.id, User.GetCurrentChannelId()).applySchedulers().Subscribe();
            }

            // The icon starts hidden and is shown only once a non-empty attribute list is
            // available.
            view.HideInfoIcon();

            if (extraAttributes.IsNullOrEmpty())
            {
                var disposable = TalvevoApi.GetOrderExtraInfo(channelId).applySchedulers().Subscribe(list =>
                {
                    if (list.IsNotNullOrEmpty())
                    {
                        // The fetched items are copied into the state's own list rather than
                        // replacing it, so the singleton keeps them and a later init skips the
                        // fetch.
                        extraAttributes.Clear();
                        extraAttributes.AddRange(list);

                        view.ShowInfoIcon(extraAttributes);
                    }


                });

                addSubscription(disposable);
            }
            else
            {
                view.ShowInfoIcon(extraAttributes);
            }
        }

        /// <summary>
        /// The state is changed before the view, so the count check below sees the list without the
        /// removed item.
        /// </summary>
        public void removeItem(int position)
        {
            var state = GbOrderStateSingleton.Instance;
            state.removeOrderItem(position);
            view.removeItem(position);

            if (state.getOrders().Count == 0)
            {
                view.showEmptyOrderMessage();
            }
        }

        /// <summary>
        /// Runs three checks in order (empty order, no location chosen, unfilled mandatory
        /// attribute) and shows only the first failure; only when all pass is the confirm dialog
        /// shown.
        /// </summary>
        public void setupConfirmDialog()
        {
            var state = GbOrderStateSingleton.Instance;
            var products = state.getOrders();
            var (selectedLocation, groupLocation) = state.getLocation();
            var loaction = TalvevoApi.getTalvevoFavouriteStore(User.GetCurrentChannelId());

            if (products == null || !products.Any())
            {
                view.showDefaultDialog("Empty Order", "Please add a product to your order");
                return;
            }

            if (selectedLocation == null)

            {
                view.showDefaultDialog("No Location", "Please choose a location");
                return;
            }

            if (NeedToFillMandatoryField(state.extraAttributes))
            {
                view.goToOrderInfo(state.extraAttributes);
                view.showDefaultDialog("Order Information", "We need some extra information about your order. Please fill this in.");
                return;
            }

            // The confirm message is the configValue of the first shoppingList entry in
            // NavDelegate's config.
            view.showConfirmDialog(NavDelegate.getInstance().config.shoppingList[0].configValue);
        }

        private Subject<GbOrder> orderSendSubject;

        /// <summary>
        /// Every call shows progress, but the throttle can drop orders sent less than a second
        /// before another.
        /// </summary>
        public void sendOrder()
        {
            view.showProgress();
            orderSendSubject.OnNext(GbOrderStateSingleton.Instance.getOrderForApi());
        }

        /// <summary>
        /// True when the list has any attribute that is not optional and has an empty value; a null
        /// or empty list gives false.
        /// </summary>
        private bool NeedToFillMandatoryField(List<AttributeNameId> attributes)
        {
            if (attributes.IsNotNullOrEmpty())
            {
                return attributes.Any(a => !a.optional.ToBool() && a.value.IsNullOrEmpty());
            }

            return false;
        }

        public interface IView : IBaseView, IProgressView
        {
            void showOrderList(List<GbOrderItem> products);

            void showLocation(string location);

            void showEmptyOrderMessage();

            void goToHomePage();

            void removeItem(int position);

            void showConfirmDialog(string message);

            void goToOrderInfo(List<AttributeNameId> attributes);

            void ShowInfoIcon(List<AttributeNameId> attributes);

            void HideInfoIcon();
        }
    }
}
