/*
 * Defines four include flags that are each true when built with new, since initializers run, but
 * false under default.
 */
namespace PWAAT_scenario_extractor.Simplifier
{
    public class SimplifierUtils
    {
        

    }

    public struct SimplifierOption()
    {
        public bool IncludeWait { get; set; } = true;
        public bool IncludeNewLine { get; set; } = true;
        public bool IncludeSetTextColor { get; set; } = true;
        public bool IncludeNewTextBox { get; set; } = true;
    }
}
