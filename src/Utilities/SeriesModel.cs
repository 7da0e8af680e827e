/*
 * Nested shape for reading series JSON down to data.seasons.data[].season_translation_id, which is
 * kept as a string; other keys are ignored.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Utilities
{
    public class SingleSeries
    {
        public SingleSeriesData data;
    }

    public class SingleSeriesData
    {
        public SingleSeason seasons;
    }

    public class SingleSeason
    {
        public List<SingleSeasonData> data;
    }

    public class SingleSeasonData
    {
        [JsonProperty(PropertyName = "season_translation_id")]
        public string seasonTranslationId;
    }
}
