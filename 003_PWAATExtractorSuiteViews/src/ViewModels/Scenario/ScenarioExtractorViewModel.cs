/*
 * Builds the Scenario workspace page with five child folders, Original through Inserted, and adds
 * the speaker file to what the base page saves and loads. The operation tab is built with the same
 * speaker tab, so Simplify reads the path shown there.
 */
using PWAATExtractorSuite.Models;
using PWAATExtractorSuite.ViewModels.Shared;
using ReactiveUI;
using ReactiveUI.Primitives;

namespace PWAATExtractorSuite.ViewModels.Scenario;

public class ScenarioExtractorViewModel : WorkspacePageViewModel
{
    public ScenarioExtractorViewModel(MainWindowViewModel main)
        : base(main, ExtractorType.Scenario, "Original", "Extracted", "Simplified", "Desimplified", "Inserted")
    {
        OperationTabViewModel = new ScenarioOperationTabViewModel(Workspace, SpeakerDefinitionTabViewModel);
    }

    public ReactiveCommand<RxVoid, RxVoid> RunInitializationWizardCommand => RunWizard;
    public ReactiveCommand<RxVoid, RxVoid> OpenWorkspaceCommand => OpenWorkspace;
    public WorkspaceTabViewModel WorkspaceTabViewModel => Workspace;
    public ScenarioSpeakerDefinitionTabViewModel SpeakerDefinitionTabViewModel { get; } = new();
    public ScenarioOperationTabViewModel OperationTabViewModel { get; }

    public override WorkspaceFile ToFile()
    {
        WorkspaceFile file = base.ToFile();
        file.SpeakerFile = SpeakerDefinitionTabViewModel.FileSelector.FilePath.Value;
        return file;
    }

    public override void Load(WorkspaceFile file)
    {
        base.Load(file);
        // A workspace file without a speaker file gives an empty path, which leaves the grid
        // empty.
        SpeakerDefinitionTabViewModel.FileSelector.FilePath.Value = file.SpeakerFile ?? string.Empty;
        // Setting the path alone does not refill the grid; Load reads the file into it.
        SpeakerDefinitionTabViewModel.Load();
    }
}
