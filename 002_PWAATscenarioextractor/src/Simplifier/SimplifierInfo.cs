/*
 * Holds the current simplifier format version, which Desimplifier accepts alongside its older
 * listed versions.
 */
namespace PWAAT_scenario_extractor.Simplifier
{
    public class SimplifierInfo
    {
        public static string VersionInfo { get; } = "1.4.0";
    }
}
