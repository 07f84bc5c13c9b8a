using PWAATExtractorSuite.Models;
using PWAATExtractorSuite.ViewModels.Dialogs;
using PWAATExtractorSuite.ViewModels.Shared;
using ReactiveUI;
using ReactiveUI.Primitives;

namespace PWAATExtractorSuite.ViewModels;

/// <summary>
/// What the Binary, Scenario and Cryptography pages share: the Initialization Wizard, opening a
/// workspace file, the Workspace tab and the workspace file's content. Each page exposes these under
/// its view's own names.
/// </summary>
public abstract class WorkspacePageViewModel : ReactiveObject
{
    protected WorkspacePageViewModel(MainWindowViewModel main, ExtractorType type, params string[] childNames)
    {
        Type = type;
        Workspace = new WorkspaceTabViewModel(childNames);
        RunWizard = ReactiveCommand.CreateFromTask(RunWizardAsync);
        OpenWorkspace = ReactiveCommand.CreateFromTask(main.OpenWorkspaceAsync);
    }

    public ExtractorType Type { get; }

    /// <summary>
    /// The workspace file this page was opened from or saved to, if any.
    /// </summary>
    public string? FilePath { get; set; }

    protected WorkspaceTabViewModel Workspace { get; }

    protected ReactiveCommand<RxVoid, RxVoid> RunWizard { get; }

    protected ReactiveCommand<RxVoid, RxVoid> OpenWorkspace { get; }

    private async Task RunWizardAsync()
    {
        if (await PlatformServices.ShowDialogAsync(new WizardDialogViewModel(Type.ToString())) is string { Length: > 0 } root)
            Workspace.Create(root);
    }

    public virtual WorkspaceFile ToFile() => new()
    {
        Type = Type,
        RootFolder = Workspace.Workspace.TargetFolder.Value,
        Folders = Workspace.Directories.ToDictionary(d => d.Name.Value, d => d.TargetFolder.Value)
    };

    public virtual void Load(WorkspaceFile file) => Workspace.Fill(file.RootFolder, file.Folders);
}
