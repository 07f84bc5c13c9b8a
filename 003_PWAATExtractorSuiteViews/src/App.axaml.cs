/*
 * Loads the application's XAML, then, on a classic desktop lifetime, opens the main window bound
 * to a new MainWindowViewModel before finishing framework initialization.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using PWAATExtractorSuite.ViewModels;
using PWAATExtractorSuite.Views;

namespace PWAATExtractorSuite;

public partial class App : Application
{
    public override void Initialize() => AvaloniaXamlLoader.Load(this);

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            desktop.MainWindow = new MainWindow { DataContext = new MainWindowViewModel() };

        base.OnFrameworkInitializationCompleted();
    }
}
