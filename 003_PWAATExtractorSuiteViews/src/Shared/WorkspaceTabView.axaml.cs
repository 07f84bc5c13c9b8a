/*
 * Code-behind for a ReactiveUI user control whose view model is a WorkspaceTabViewModel.
 */
using Avalonia;
using Avalonia.Controls;
using ReactiveUI.Avalonia;
using PWAATExtractorSuite.ViewModels.Shared;

namespace PWAATExtractorSuite.Views.Shared;

public partial class WorkspaceTabView : ReactiveUserControl<WorkspaceTabViewModel>
{
    public WorkspaceTabView()
    {
        // Builds the control's markup-defined layout, so it must run before any child control is
        // used.
        InitializeComponent();
    }
}
