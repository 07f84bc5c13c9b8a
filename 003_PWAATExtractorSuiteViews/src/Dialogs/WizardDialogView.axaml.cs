/*
 * Avalonia view for the wizard dialog, typed to WizardDialogViewModel through ReactiveUI.
 */
namespace PWAATExtractorSuite.Views.Dialogs;

public partial class WizardDialogView : ReactiveUI.Avalonia.ReactiveUserControl<ViewModels.Dialogs.WizardDialogViewModel>
{
    /// <summary>
    /// Loads the paired markup so the dialog's controls exist.
    /// </summary>
    public WizardDialogView() => InitializeComponent();
}
