/*
 * Extract, the default value, is selected before any choice is made.
 */
namespace PWAATExtractorSuite.ViewModels.Scenario;

public enum ScenarioOperationMode
{
    Extract,
    Insert,
    Simplify,
    Desimplify
}
