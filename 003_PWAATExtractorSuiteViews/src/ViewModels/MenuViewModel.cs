/*
 * Binds each menu entry to a command. New, Open, Save, Save As and Settings hand off to the main
 * window's view model, Exit closes the main window, and About posts AboutText to the notification
 * dialog.
 */
using Avalonia.Controls;
using PWAATExtractorSuite.Models;
using ReactiveUI;
using ReactiveUI.Primitives;

namespace PWAATExtractorSuite.ViewModels;

public class MenuViewModel : ReactiveObject
{
    public const string AboutText =
        "Binary workspace: extracts .bin and .cho text tables to JSON and inserts the translated JSON back.\n" +
        "Scenario workspace: extracts .mdt scenarios to text, simplifies them for translation with speaker names, " +
        "desimplifies the translation and inserts it back.\n" +
        "Cryptography workspace: decrypts and encrypts any game file.";

    public MenuViewModel(MainWindowViewModel main)
    {
        // The ExtractorType to open arrives as the command parameter from the view.
        NewOption = ReactiveCommand.Create<ExtractorType>(main.Navigate);
        OpenOption = ReactiveCommand.CreateFromTask(main.OpenWorkspaceAsync);
        // Save and Save As share one method and differ only in the flag passed to it.
        SaveOption = ReactiveCommand.CreateFromTask(() => main.SaveWorkspaceAsync(false));
        SaveAsOption = ReactiveCommand.CreateFromTask(() => main.SaveWorkspaceAsync(true));
        // The null-conditional makes Exit do nothing while TopLevel is unset or is not a Window.
        ExitOption = ReactiveCommand.Create(() => (PlatformServices.TopLevel as Window)?.Close());
        SettingsOption = ReactiveCommand.Create(main.ShowSettings);
        AboutOption = ReactiveCommand.Create(() => PlatformServices.ShowNotification("PWAAT Extractor Suite", AboutText));
    }

    public ReactiveCommand<ExtractorType, RxVoid> NewOption { get; }
    public ReactiveCommand<RxVoid, RxVoid> OpenOption { get; }
    public ReactiveCommand<RxVoid, RxVoid> SaveOption { get; }
    public ReactiveCommand<RxVoid, RxVoid> SaveAsOption { get; }
    public ReactiveCommand<RxVoid, RxVoid> ExitOption { get; }
    public ReactiveCommand<RxVoid, RxVoid> SettingsOption { get; }
    public ReactiveCommand<RxVoid, RxVoid> AboutOption { get; }
}
