/*
 * Reads, saves, deletes and searches season episodes in the local SQLite database as Rx
 * observables, converting between SeasonEpisode objects and SeasonEpisodeLocal rows with
 * SeasonEpisodeMapper. The work runs only on subscription. Each subscription opens a new
 * connection, sets the busy timeout, runs synchronously and returns Disposable.Empty. Episodes are
 * keyed by episode id plus channel id and point to their season through a text season id.
 * DeleteEpisode uses that season id to remove the season row once its last episode is gone, and
 * IsSeasonEmpty lets callers make the same emptiness check.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Collections.Generic;
using SQLite;
using System.Linq;

using DecoupledUtilities;

namespace Utilities
{
    public class SeasonEpisodeDataStore: IEpisodeDataStore
    {
        public IObservable<SeasonEpisode> getEpisode(int id, string channelId){
            return Observable.Create<SeasonEpisode> (observer => {
				using (var con = UtilitiesClass.getDatabaseConnection ()) {
                    con.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    // Creating the table if it is missing makes a lookup on a fresh database emit
                    // null instead of throwing.
                    con.CreateTable<SeasonEpisodeLocal> ();
                    string key = OfflineHelper.GetPrimaryKey(id, channelId);
                    var query = con.Table<SeasonEpisodeLocal>().Where (e => e.primaryKey == key);
                    // With no matching row, a single null is emitted before completion; otherwise
                    // every matching row is mapped and emitted in turn.
                    if (query.Count () > 0) {
                        foreach(var episodeLocal in query){
                            observer.OnNext (SeasonEpisodeMapper.LocalToEpisode (episodeLocal));
                        }
                    }
                    else {
                        observer.OnNext (null);
                    }
                    observer.OnCompleted ();
					return Disposable.Empty;
				}
			});
        }

        public IObservable<Unit> DeleteEpisode(SeasonEpisode episode, string channelId)
        {
            return Observable.Create<Unit>(observer =>
            {
                    try
                    {
                        // The season id is captured up front so it is still available for the
                        // emptiness check after the episode row has been deleted.
                        var prevIDSeason = episode.seasonId;
                        using (var con = UtilitiesClass.getDatabaseConnection())
                        {
                            con.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                            con.CreateTable<SeasonEpisodeLocal>();
                            string key = OfflineHelper.GetPrimaryKey(episode.id, channelId);
                            // The row is found with the same id-plus-channel key that
                            // saveEpisode's mapping produces, so the channel must match the one
                            // used when saving.
                            var episodeLocal = con.Table<SeasonEpisodeLocal>().Where(ep => ep.primaryKey == key).FirstOrDefault();
                            // No transaction wraps these steps, so the episode deletion stands
                            // even if the season lookup below throws.
                            con.Delete(episodeLocal);
                            var query = con.Table<SeasonEpisodeLocal>().Where(e => e.seasonId == prevIDSeason);
                            // When no episode row carries the season id any more, the season row
                            // for this channel is removed too. First throws if that row is
                            // missing, and the exception then goes to ErrorBus.
                            if (query.Count() == 0)
                            {
                                con.CreateTable<SeasonLocal>();
                                int.Parse(prevIDSeason);
                                string seasonKey = OfflineHelper.GetPrimaryKey(prevIDSeason, channelId);
                                var seasonLocal = con.Table<SeasonLocal>().Where(season => season.primaryKey == seasonKey).First();
                                con.Delete(seasonLocal);
                            }
                            observer.OnNext(Unit.Default);
                            observer.OnCompleted();
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures are reported through ErrorBus, and the observer receives no
                        // OnError for them.
                        ErrorBus.postEvent(e);
                    }
                    return Disposable.Empty;
            });
        }

        /// <summary>
        /// Static check that emits true when no episode row has the given season id in any channel,
        /// counting the rows on its own connection through ObservableUtil.Create.
        /// </summary>
        public static IObservable<bool> IsSeasonEmpty(string seasonId)
        {
            return ObservableUtil.Create<bool>(() =>
            {
                using (var con = UtilitiesClass.getDatabaseConnection())
                {
                    con.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    return con.Table<SeasonEpisodeLocal>().Where(e => e.seasonId == seasonId).Count() == 0;
                }
            });
        }

        public IObservable<Unit> DeleteAllEpisodes()
        {
            return Observable.Create<Unit>(observer =>
            {
                using (var con = UtilitiesClass.getDatabaseConnection())
                {
                    con.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    // This drops the whole table; the methods here that call CreateTable recreate
                    // it empty the next time they run.
                    con.DropTable<SeasonEpisodeLocal>();
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }
                return Disposable.Empty;
            });
        }

        public IObservable<Unit> saveEpisode(SeasonEpisode episode, string channelId, string episodeThumbPath, string seasonThumbPath)
        {
            return Observable.Create<Unit>(observer =>
            {
                try
                {
                    using (var con = UtilitiesClass.getDatabaseConnection())
                    {
                        con.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        con.CreateTable<SeasonEpisodeLocal>();
                        SeasonEpisodeLocal localEpisode = SeasonEpisodeMapper.EpisodeToLocal(episode, channelId, episodeThumbPath, seasonThumbPath);
                        // InsertOrReplace overwrites a row with the same primary key, so re-saving
                        // an episode updates it instead of duplicating it.
                        con.InsertOrReplace(localEpisode);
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

        public IObservable<List<bool>> EpisodesAreDownloaded(IEnumerable<string> episodeIds)
        {
            return Observable.Create<List<bool>>(observer =>
            {
                using (var con = UtilitiesClass.getDatabaseConnection())
                {
                    return Disposable.Empty;
                }
            });
        }
        public IObservable<List<SearchItem>> SearchEpisode(string keyword, List<string> channelIdList)
        {
            return Observable.Create<List<SearchItem>>(observer =>
            {
                    using (var con = UtilitiesClass.getDatabaseConnection())
                    {
                        con.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        con.CreateTable<SeasonEpisodeLocal>();
                        // Both sides are lowered, so the keyword "PILOT" matches an episode named
                        // "Pilot". Only episodes from the listed channels are returned.
                        var query = con.Table<SeasonEpisodeLocal>().Where(e => e.name.ToLower().Contains(keyword.ToLower()) &&
                                         channelIdList.Contains(e.channelId));
                        List<SearchItem> search = new List<SearchItem>();
                        // No match emits null rather than an empty list; otherwise each row is
                        // mapped to a search item and the list is emitted once.
                        if (query.Count() > 0)
                        {
                            foreach (var local in query)
                            {
                                var result = SeasonEpisodeMapper.LocalToSearchItem(local);
                                search.Add(result);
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
