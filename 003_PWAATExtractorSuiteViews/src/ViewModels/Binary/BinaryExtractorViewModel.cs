/*
 * Binary workspace page with Original, Extracted and Inserted child folders. It exposes the base
 * page's wizard, open command and workspace tab under bindable names, plus a binary operation tab
 * on the same workspace.
 */
using PWAATExtractorSuite.Models;
using PWAATExtractorSuite.ViewModels.Shared;
using ReactiveUI;
using ReactiveUI.Primitives;

namespace PWAATExtractorSuite.ViewModels.Binary;

public class BinaryExtractorViewModel : WorkspacePageViewModel
{
    public BinaryExtractorViewModel(MainWindowViewModel main) : base(main, ExtractorType.Binary, "Original", "Extracted", "Inserted")
    {
        OperationTab = new BinaryOperationTabViewModel(Workspace);
    }

    public ReactiveCommand<RxVoid, RxVoid> RunWizardCommand => RunWizard;
    public ReactiveCommand<RxVoid, RxVoid> OpenWorkspaceCommand => OpenWorkspace;
    public WorkspaceTabViewModel WorkspaceTab => Workspace;
    public BinaryOperationTabViewModel OperationTab { get; }
}
