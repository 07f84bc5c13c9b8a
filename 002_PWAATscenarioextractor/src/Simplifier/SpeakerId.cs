/*
 * Pairs a speaker id with the name the Simplifier shows for it.
 */
namespace PWAAT_scenario_extractor.Simplifier
{
    public class SpeakerId
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
    }
}
