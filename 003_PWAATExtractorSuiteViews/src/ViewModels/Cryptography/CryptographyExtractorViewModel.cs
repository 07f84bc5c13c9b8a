/*
 * Cryptography workspace page with Original, Decrypted and Encrypted child folders. It renames the
 * base page's wizard, open command and workspace tab for binding and adds a cryptography operation
 * tab on the same workspace.
 */
using PWAATExtractorSuite.Models;
using PWAATExtractorSuite.ViewModels.Shared;
using ReactiveUI;
using ReactiveUI.Primitives;

namespace PWAATExtractorSuite.ViewModels.Cryptography;

public class CryptographyExtractorViewModel : WorkspacePageViewModel
{
    public CryptographyExtractorViewModel(MainWindowViewModel main) : base(main, ExtractorType.Cryptography, "Original", "Decrypted", "Encrypted")
    {
        OperationTab = new CryptographyOperationTabViewModel(Workspace);
    }

    public ReactiveCommand<RxVoid, RxVoid> RunInitializationWizardCommand => RunWizard;
    public ReactiveCommand<RxVoid, RxVoid> OpenWorkspaceCommand => OpenWorkspace;
    public WorkspaceTabViewModel WorkspaceTab => Workspace;
    public CryptographyOperationTabViewModel OperationTab { get; }
}
