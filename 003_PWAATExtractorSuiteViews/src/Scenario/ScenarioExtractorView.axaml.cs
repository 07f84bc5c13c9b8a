/*
 * Avalonia user control, typed by ReactiveUI to a ScenarioExtractorViewModel, whose constructor
 * only builds its layout.
 */
using Avalonia.Controls;
using Avalonia.Controls.Mixins;
using Avalonia.Controls.Platform;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using PWAATExtractorSuite.ViewModels.Scenario;
using ReactiveUI.Avalonia;

namespace PWAATExtractorSuite.Views.Scenario;

public partial class ScenarioExtractorView : ReactiveUserControl<ScenarioExtractorViewModel>
{
    public ScenarioExtractorView()
    {
        // Loads the companion .axaml markup, so named controls exist only after this call.
        InitializeComponent();
    }
}
