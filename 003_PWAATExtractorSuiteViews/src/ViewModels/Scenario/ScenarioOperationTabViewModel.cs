/*
 * Supplies the Scenario Operation tab's descriptions, folder names and tool calls. The base class
 * asks FoldersOf for the input and output folder names and patterns, and in Single mode it has the
 * user pick a file from the input folder. It then calls RunAsync, which dispatches on
 * OperationMode and FileMode to the single or batch entry point of the scenario tools. Insert is
 * the fallback arm of every switch here.
 */
using PWAAT_scenario_extractor;
using PWAAT_scenario_extractor.Simplifier;
using PWAATExtractorSuite.Models;
using PWAATExtractorSuite.ViewModels.Shared;
using R3;

namespace PWAATExtractorSuite.ViewModels.Scenario;

/// <summary>
/// Extract: Original (.mdt) to Extracted (.txt); Simplify: Extracted to Simplified with the speaker
/// file; Desimplify: Simplified, with Extracted as the originals, to Desimplified; Insert:
/// Desimplified to Inserted (.mdt), encrypted.
/// </summary>
public class ScenarioOperationTabViewModel(WorkspaceTabViewModel workspace, ScenarioSpeakerDefinitionTabViewModel speakers)
    : OperationTabViewModel<ScenarioOperationMode>(workspace)
{
    /// <summary>
    /// Exposes the base class's protected OpenWhenDone under the name the view binds.
    /// </summary>
    public BindableReactiveProperty<bool> OpenOutputFolderWhenDone => OpenWhenDone;

    protected override string Describe(ScenarioOperationMode mode) => mode switch
    {
        ScenarioOperationMode.Extract => "Extract: turns the .mdt scenarios of the Original folder into .txt scripts in the Extracted folder.",
        ScenarioOperationMode.Simplify => "Simplify: keeps the text, the speaker names (from the Speaker Definition tab) and the text commands of the Extracted scripts, in the Simplified folder with a .meta file each. Translate the lines that start with #.",
        ScenarioOperationMode.Desimplify => "Desimplify: puts the translated lines of the Simplified folder back into the scripts of the Extracted folder, in the Desimplified folder.",
        _ => "Insert: turns the scripts of the Desimplified folder back into encrypted .mdt scenarios in the Inserted folder."
    };

    /// <summary>
    /// Each stage reads the folder the previous stage wrote, so the four operations chain Original
    /// to Inserted; only Extract reads .mdt files.
    /// </summary>
    protected override (string Input, string Output, string[] Patterns) FoldersOf(ScenarioOperationMode mode) => mode switch
    {
        ScenarioOperationMode.Extract => ("Original", "Extracted", ["*.mdt"]),
        ScenarioOperationMode.Simplify => ("Extracted", "Simplified", ["*.txt"]),
        ScenarioOperationMode.Desimplify => ("Simplified", "Desimplified", ["*.txt"]),
        _ => ("Desimplified", "Inserted", ["*.txt"])
    };

    protected override Task RunAsync(string input, string output)
    {
        bool single = FileMode == FileMode.Single;
        // Looked up on every run, so a changed Extracted folder in the Workspace tab takes effect
        // at once.
        string extracted = Workspace.FolderOf("Extracted");
        // An empty speaker path is passed on as null rather than as an empty string.
        string? speakerFile = speakers.FileSelector.FilePath.Value is { Length: > 0 } path ? path : null;
        return OperationMode switch
        {
            ScenarioOperationMode.Extract when single => Extractor.ExtractSingle(input, output),
            ScenarioOperationMode.Extract => Extractor.ExtractBatch(input, output),
            ScenarioOperationMode.Simplify when single => Simplifier.SimplifySingle(input, output, speakerFile),
            ScenarioOperationMode.Simplify => Simplifier.SimplifyBatch(input, output, speakerFile),
            ScenarioOperationMode.Desimplify when single => Desimplifier.DesimplifySingle(Path.Combine(extracted, Path.GetFileName(input)), input, output),
            ScenarioOperationMode.Desimplify => Desimplifier.DesimplifyBatch(extracted, input, output),
            _ when single => Inserter.InsertSingle(input, output, true),
            _ => Inserter.InsertBatch(input, output, true)
        };
    }
}
