/*
 * Reads and writes seasons in the local SQLite database through Rx observables, converting between
 * Season objects and SeasonLocal rows with SeasonMapper. Each method wraps its work in
 * Observable.Create, so nothing touches the database until something subscribes. Each subscription
 * then opens its own connection, sets the busy timeout, runs its query synchronously and returns
 * Disposable.Empty once the work is done. Season rows are found by a key built from the season id
 * together with the channel id. Episodes for a season are read from the SeasonEpisodeLocal table
 * by season id and channel.
 */
using System;
using DecoupledUtilities;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Collections.Generic;
using SQLite;
using System.Linq;

namespace Utilities
{
    public class SeasonDataStore: ISeasonDataStore
    {
        public IObservable<Season> getSeason(int id, string channelId){
            return Observable.Create<Season> (observer => {
				// The connection is opened for this subscription and disposed when the callback
				// returns, so the season and its episodes are read on one connection and
				// OnCompleted is sent before it closes.
				using (var con = UtilitiesClass.getDatabaseConnection ()) {
                    con.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    // CreateTable makes the table if it is missing, so a lookup on a fresh
                    // database finds no rows and emits null instead of failing.
                    con.CreateTable<SeasonLocal> ();
                    string key = OfflineHelper.GetPrimaryKey(id, channelId);
                    var query = con.Table<SeasonLocal> ().Where (s => s.primaryKey == key);
					                // When nothing is stored under the key, null is emitted rather
					                // than an error, so subscribers must check for it.
					                if (query.Count () > 0) {
                        var seasonLocal = query.First ();
						                    List<SeasonEpisode> episodeList = new List<SeasonEpisode> ();
                        // Episode rows hold the season id as text, so the int is turned into a
                        // string once for the comparison below.
                        string idString=id.ToString();

                        foreach (var episodeLocal in con.Table<SeasonEpisodeLocal>().Where (e=> e.seasonId == idString && e.channelId == channelId)) {
							episodeList.Add (SeasonEpisodeMapper.LocalToEpisode (episodeLocal));
						}
						var season = SeasonMapper.LocalToSeason (seasonLocal);

						// The stored episodes replace whatever list the mapper produced and are
						// sorted by number: rows saved as 3, 1, 2 come out as 1, 2, 3.
						season.episodes = episodeList.OrderBy (e => e.episodeNumber).ToList();
						observer.OnNext (season);
					} else {
						observer.OnNext (null);
					}
					observer.OnCompleted ();
					return Disposable.Empty;
				}
			});
        }

        public IObservable<Unit> deleteSeason(Season season, string channelId, string thumbPath, string bannerPath)
        {
            return Observable.Create<Unit>(observer =>
            {
                try
                {
                    using (var con = UtilitiesClass.getDatabaseConnection ())
                    {
                    con.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    con.CreateTable<SeasonLocal>();
                        // sqlite-net's Delete removes the row whose primary key matches, so the
                        // mapping here only has to rebuild the key from the season and channel;
                        // episode rows of the season are not touched.
                        SeasonLocal localSeason = SeasonMapper.SeasonToLocal(season, channelId,thumbPath, bannerPath);
                        con.Delete(localSeason);
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                        return Disposable.Empty;
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are reported through ErrorBus, and the observer receives no
                    // OnError for them.
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }

        public IObservable<Unit> saveSeason(Season season, string channelId, string thumbPath, string bannerPath)
        {
            return Observable.Create<Unit>(observer =>
            {
                try
                {
                    using (var con = UtilitiesClass.getDatabaseConnection())
                    {
                        con.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        con.CreateTable<SeasonLocal>();
                        SeasonLocal localSeason = SeasonMapper.SeasonToLocal(season, channelId,thumbPath, bannerPath);
                        // InsertOrReplace overwrites any row with the same primary key, so saving
                        // a season a second time updates it instead of adding a duplicate.
                        con.InsertOrReplace(localSeason);
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    }
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }

        public IObservable<Unit> DeleteAllSeasons()
        {
            return Observable.Create<Unit>(observer =>
            {
                using (var con = UtilitiesClass.getDatabaseConnection())
                {
                    con.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    // This drops the whole table rather than deleting its rows; every other method
                    // here calls CreateTable first, so the next one used recreates the table
                    // empty.
                    con.DropTable<SeasonLocal>();
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }
                return Disposable.Empty;
            });
           }

        public IObservable<List<SearchItem>> SearchSeason(string keyword,List<string> channelIdList)
        {
            return Observable.Create<List<SearchItem>>(observer =>
            {
                using (var con = UtilitiesClass.getDatabaseConnection())
                {
                    con.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    con.CreateTable<SeasonLocal>();
                    // Both the name and the keyword are lowered, so matching is case-insensitive:
                    // the keyword "WIN" finds a season named "Winter". A row must also belong to
                    // one of the listed channels.
                    var query = con.Table<SeasonLocal >().Where(season => season.name.ToLower().Contains(keyword.ToLower()) && 
                                    channelIdList.Contains(season.channelId));
                    List<SearchItem> search = new List<SearchItem>();
                    // No match emits null rather than an empty list; otherwise the query is
                    // enumerated again and each row is mapped to a search item.
                    if (query.Count()>0)
                    {
                        foreach (var local in query)
                        {
                            var result = SeasonMapper.LocalToSearchItem (local);
                            search.Add (result);
                        }
                      observer.OnNext(search);
                    }
                    else
                    {
                        observer.OnNext(null);
                    }
                    observer.OnCompleted();
                    return Disposable.Empty;
                }
            });
           }
    }
}
