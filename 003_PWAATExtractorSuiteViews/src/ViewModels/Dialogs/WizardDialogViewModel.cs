using ReactiveUI;
using ReactiveUI.Primitives;

namespace PWAATExtractorSuite.ViewModels.Dialogs;

/// <summary>
/// Asks for a workspace's root folder; OK closes the dialog with Completer.CompletionResult, Cancel
/// with nothing.
/// </summary>
public class WizardDialogViewModel : ReactiveObject
{
    public WizardDialogViewModel(string workspaceName)
    {
        WorkspaceName = new WizardWorkspaceName(workspaceName);
        BrowseCommand = ReactiveCommand.CreateFromTask(async () =>
        {
            string? folder = await PlatformServices.PickFolderAsync("Workspace Root Folder");
            if (folder is not null)
                Completer.CompletionResult = folder;
        });
    }

    public WizardWorkspaceName WorkspaceName { get; }

    public WizardCompleter Completer { get; } = new();

    public ReactiveCommand<RxVoid, RxVoid> BrowseCommand { get; }
}

public record WizardWorkspaceName(string Title);

/// <summary>
/// The answer that the OK button hands back: the root folder typed or browsed.
/// </summary>
public class WizardCompleter : ReactiveObject
{
    private string? _completionResult;

    public string? CompletionResult
    {
        get => _completionResult;
        set => this.RaiseAndSetIfChanged(ref _completionResult, value);
    }
}
