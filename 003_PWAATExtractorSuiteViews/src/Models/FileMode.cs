namespace PWAATExtractorSuite.Models;

/// <summary>
/// Single works on one picked file, Batch on every matching file of the input folder.
/// </summary>
public enum FileMode
{
    Single,
    Batch
}
