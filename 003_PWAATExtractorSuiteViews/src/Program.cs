/*
 * Starts the Avalonia desktop app with platform detection, the Inter font, trace logging and
 * ReactiveUI, running App on the classic desktop lifetime.
 */
using Avalonia;
using ReactiveUI.Avalonia;

namespace PWAATExtractorSuite;

internal static class Program
{
    [STAThread]
    public static void Main(string[] args) => BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);

    public static AppBuilder BuildAvaloniaApp()
    {
        return AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .WithInterFont()
            .LogToTrace()
            .UseReactiveUI(_ => { });
    }
}
