using Avalonia.Controls;
using Avalonia.Controls.Mixins;
using Avalonia.Controls.Platform;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using PWAATExtractorSuite.ViewModels.Scenario;
using ReactiveUI.Avalonia;

namespace PWAATExtractorSuite.Views.Scenario;

public class ScenarioExtractorView : ReactiveUserControl<ScenarioExtractorViewModel>
{
    public ScenarioExtractorView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Passing false skips loading the XAML markup, so the declared tabs and bindings never appear.
    /// </summary>
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml) AvaloniaXamlLoader.Load(this);
    }
}
