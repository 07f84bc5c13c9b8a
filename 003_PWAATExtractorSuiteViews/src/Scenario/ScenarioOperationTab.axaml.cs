/*
 * Avalonia view typed to ScenarioOperationTabViewModel through ReactiveUserControl, whose
 * constructor builds the layout declared in its paired XAML.
 */
using Avalonia.Controls;
using PWAATExtractorSuite.ViewModels;
using PWAATExtractorSuite.ViewModels.Scenario;
using ReactiveUI.Avalonia;

namespace PWAATExtractorSuite.Views.Scenario;

public partial class ScenarioOperationTab : ReactiveUserControl<ScenarioOperationTabViewModel> {
    public ScenarioOperationTab() {
        // Named controls from the XAML are not available until this call has run.
        InitializeComponent();
    }
}
