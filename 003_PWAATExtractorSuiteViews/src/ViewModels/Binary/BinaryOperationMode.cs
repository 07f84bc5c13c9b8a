/*
 * Extract turns game binaries into JSON; Insert writes them back.
 */
namespace PWAATExtractorSuite.ViewModels.Binary;

public enum BinaryOperationMode
{
    Extract,
    Insert
}
