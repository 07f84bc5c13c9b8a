namespace PWAATExtractorSuite.ViewModels;

/// <summary>
/// The workspace pages that the onboarding buttons open.
/// </summary>
public enum ViewModelType
{
    BinaryExtractor,
    ScenarioExtractor,
    CryptographyExtractor
}
