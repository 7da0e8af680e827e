/*
 * Decides whether content is restricted for a profile, emitting true when it is restricted.
 * Missing insights or no internet yield false at once. Otherwise the profile's restrictions are
 * fetched, mapped to ProfileInsights pairs and checked with canWatchFilm, whose true result means
 * not restricted.
 */
using System;
using System.Reactive.Linq;
using System.Collections.Generic;

namespace Utilities
{
    public class VideoContentRestrictionValidator
    {
        public string profileId;
        public string userId;
        public InsightData contentInsights;


        public VideoContentRestrictionValidator(string profileId, string userId, InsightData contentInsights) {
            this.contentInsights = contentInsights;
            this.profileId = profileId;
            this.userId = userId;
        }

        public IObservable<bool> getContentRestrictions()
        {
            if(contentInsights == null){
                return Observable.Return(false);
            }
            // Offline users are treated as having no restrictions
            if(!InternetCheck.hasInternet()){                
                return Observable.Return(false);
            }

            // Each restriction's type id becomes measurement_category_id and its value becomes
            // value, one entry per restriction in order. An empty restriction list gives an empty
            // insight list.
            return ProfileApi.getProfileDataObservable(profileId, userId)
             .Select(profileData => {
                var result = new List<ProfileInsights>();

                foreach(var restriction in profileData.restrictions){
                    result.Add(new ProfileInsights{
                        measurement_category_id = restriction.profileRestrictionTypeId,
                        value = restriction.restrictionValue
                    });
                }

                return result;
             })
            .Select(profileInsights => {
                
                if(UtilitiesClass.canWatchFilm(contentInsights, profileInsights)){
                    return false;
                }

                return true;
            });
        }
    }
}
