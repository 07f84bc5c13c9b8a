/*
 * Binary tab: the mode chooses the folder pair and file patterns, and RunAsync hands the paths to
 * the bin-to-JSON Extractor or Inserter in single or batch form.
 */
using PWAAT_bin_to_json;
using PWAATExtractorSuite.Models;
using PWAATExtractorSuite.ViewModels.Shared;
using R3;

namespace PWAATExtractorSuite.ViewModels.Binary;

/// <summary>
/// Extract: Original (.bin/.cho) to Extracted (.json); Insert: Extracted to Inserted, encrypted.
/// </summary>
public class BinaryOperationTabViewModel(WorkspaceTabViewModel workspace) : OperationTabViewModel<BinaryOperationMode>(workspace)
{
    public BindableReactiveProperty<bool> OpenOutputFolder => OpenWhenDone;

    protected override string Describe(BinaryOperationMode mode) => mode == BinaryOperationMode.Extract
        ? "Extract: turns the .bin and .cho files of the Original folder into .json files in the Extracted folder. Translate the Translation fields there."
        : "Insert: turns the .json files of the Extracted folder back into encrypted .bin or .cho files in the Inserted folder.";

    /// <summary>
    /// Extraction accepts both .bin and .cho inputs; insertion accepts only .json.
    /// </summary>
    protected override (string Input, string Output, string[] Patterns) FoldersOf(BinaryOperationMode mode) => mode == BinaryOperationMode.Extract
        ? ("Original", "Extracted", ["*.bin", "*.cho"])
        : ("Extracted", "Inserted", ["*.json"]);

    /// <summary>
    /// Extract is matched first, so every other mode reaches the insert arms. Insertion always asks
    /// for encryption, and any file mode other than Single runs the batch form.
    /// </summary>
    protected override Task RunAsync(string input, string output) => (OperationMode, FileMode) switch
    {
        (BinaryOperationMode.Extract, FileMode.Single) => Extractor.ExtractSingle(input, output),
        (BinaryOperationMode.Extract, _) => Extractor.ExtractBatch(input, output),
        (_, FileMode.Single) => Inserter.InsertSingle(input, output, true),
        _ => Inserter.InsertBatch(input, output, true)
    };
}
