/*
 * Converts notifications between the caller model, the SQLite row and the network model. The
 * database pair copies the same seven fields in both directions and never sets channelId, which
 * the data store assigns. The network mapping parses the sent time, starts every notification as
 * unread, and picks actionData from the parameter that matches the action. The list overloads
 * apply the single-item mappers and keep the input order.
 */
using System;

namespace Utilities
{
    public static class PushNotificationMapper
    {
        public static PushNotificationLocal presenterToDao(PushNotification p) {
            return new PushNotificationLocal() {
                id = p.id,
                title = p.title,   
                message = p.message,
                sentTime = p.sentTime,
                hasBeenRead = p.hasBeenRead,
                action = p.action,
                actionData = p.actionData
            };
        }

        public static PushNotification daoToPresenter(PushNotificationLocal dao) {
            return new PushNotification() {
                id = dao.id,
                title = dao.title,   
                message = dao.message,
                sentTime = dao.sentTime,
                hasBeenRead = dao.hasBeenRead,
                action = dao.action,
                actionData = dao.actionData
            };
        }

        /// <summary>
        /// DateTime.Parse uses the current culture and throws on a null or unparsable sentTime.
        /// Such a throw also aborts the list overload that is mapping it.
        /// </summary>
        public static PushNotification naoToPresenter(PushNotificationNetwork nao) {
            
            PushNotification p = new PushNotification() {
                id = nao.id,
                title = nao.title,   
                message = nao.message,
                sentTime = DateTime.Parse(nao.sentTime),
                hasBeenRead = false,

            };

            // In the product app the parsed time is relabelled as UTC without shifting its ticks.
            // Other builds keep the Kind that Parse produced.
            if (BuildConfigUtil.IsProductApp())
            {
                p.sentTime = DateTime.SpecifyKind(p.sentTime, DateTimeKind.Utc);
            }

            // When there are no parameters or the action is empty, both action and actionData stay
            // null.
            if (nao.parameters != null && !string.IsNullOrEmpty(nao.parameters.action))
            {
                p.action = nao.parameters.action;
                // For example, action "episode" with episodeId "e1" gives actionData "e1". An
                // unlisted action keeps its action string but leaves actionData null.
                switch(nao.parameters.action){
                    case "movie":
                    case "season":
                    case "minimedia":
                        p.actionData = nao.parameters.seasonId;
                        break;
                    case "episode":
                        p.actionData = nao.parameters.episodeId;
						break;
					case "pdf":
                        p.actionData = nao.parameters.pdfUrl;
                        break;
                    case "coupon":
                        p.actionData = nao.parameters.couponId;
                        break;
                    case "article":
                        p.actionData = nao.parameters.articleId;
                        break;
                    case "event":
                        p.actionData = nao.parameters.eventId;
                        break;
                    default:
                        break;
                }
            }

            return p;
        }

        /// <summary>
        /// The lowercase-t daotoPresenter is the list form of daoToPresenter, and the data store
        /// uses it when reading the cache.
        /// </summary>
        public static System.Collections.Generic.List<PushNotification> daotoPresenter(System.Collections.Generic.List<PushNotificationLocal> daoList) {
            System.Collections.Generic.List<PushNotification> presentationList = new System.Collections.Generic.List<PushNotification>();
            foreach (var p in daoList)
            {
                presentationList.Add(PushNotificationMapper.daoToPresenter(p));
            }

            return presentationList;
        }

        public static System.Collections.Generic.List<PushNotification> naoToPresenter(System.Collections.Generic.List<PushNotificationNetwork> naoList) {
            System.Collections.Generic.List<PushNotification> presentationList = new System.Collections.Generic.List<PushNotification>();
            foreach (var p in naoList)
            {
                presentationList.Add(PushNotificationMapper.naoToPresenter(p));
            }

            return presentationList;
        }
    }
}
