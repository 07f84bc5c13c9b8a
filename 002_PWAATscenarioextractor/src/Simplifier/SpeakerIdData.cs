/*
 * Holds speaker id definitions read by Newtonsoft.Json from a "Speakers" array, starting as an
 * empty list.
 */
using Newtonsoft.Json;

namespace PWAAT_scenario_extractor.Simplifier
{
    public class SpeakerIdData
    {
        [JsonProperty("Speakers")]
        public List<SpeakerId> Speakers = [];
    }
}
