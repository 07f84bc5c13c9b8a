namespace PWAATExtractorSuite.Models;

/// <summary>
/// The kind of a workspace, and of the page that shows it.
/// </summary>
public enum ExtractorType
{
    Binary,
    Scenario,
    Cryptography
}
