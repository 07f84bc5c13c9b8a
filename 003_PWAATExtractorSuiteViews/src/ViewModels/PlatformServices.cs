using Avalonia.Controls;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using DialogHostAvalonia;
using PWAATExtractorSuite.ViewModels.Dialogs;

namespace PWAATExtractorSuite.ViewModels;

/// <summary>
/// The main window's file pickers, system launcher and dialog host, as the view models use them.
/// </summary>
public static class PlatformServices
{
    /// <summary>
    /// The main window; it sets itself here when it is created.
    /// </summary>
    public static TopLevel? TopLevel { get; set; }

    private static IStorageProvider Storage => TopLevel!.StorageProvider;

    public static async Task<string?> PickFolderAsync(string title)
    {
        var folders = await Storage.OpenFolderPickerAsync(new FolderPickerOpenOptions { Title = title });
        return folders.FirstOrDefault()?.TryGetLocalPath();
    }

    /// <summary>
    /// Asks for one existing file, starting in the given folder, of the given patterns ("*.mdt").
    /// </summary>
    public static async Task<string?> PickFileAsync(string title, string? startFolder, params string[] patterns)
    {
        var files = await Storage.OpenFilePickerAsync(new FilePickerOpenOptions
        {
            Title = title,
            SuggestedStartLocation = startFolder is null ? null : await Storage.TryGetFolderFromPathAsync(startFolder),
            FileTypeFilter = [new FilePickerFileType(string.Join(", ", patterns)) { Patterns = patterns }]
        });
        return files.FirstOrDefault()?.TryGetLocalPath();
    }

    public static async Task<string?> PickSaveFileAsync(string title, string extension)
    {
        var file = await Storage.SaveFilePickerAsync(new FilePickerSaveOptions
        {
            Title = title,
            DefaultExtension = extension,
            FileTypeChoices = [new FilePickerFileType(extension) { Patterns = ["*" + extension] }]
        });
        return file?.TryGetLocalPath();
    }

    /// <summary>
    /// Hands a folder to the system's file manager, or a file to its default program.
    /// </summary>
    public static async Task OpenInSystemAsync(string path)
    {
        if (Directory.Exists(path))
            await TopLevel!.Launcher.LaunchDirectoryInfoAsync(new DirectoryInfo(path));
        else if (File.Exists(path))
            await TopLevel!.Launcher.LaunchFileInfoAsync(new FileInfo(path));
    }

    /// <summary>
    /// Shows a dialog's view model in the main window's DialogHost; the task ends with the value the
    /// dialog was closed with.
    /// </summary>
    public static Task<object?> ShowDialogAsync(object dialog) => DialogHost.Show(dialog);

    /// <summary>
    /// Shows the notification dialog without waiting for its OK, once the current input (such as a
    /// focus change that ran the command) is handled.
    /// </summary>
    public static void ShowNotification(string title, string message)
    {
        Dispatcher.UIThread.Post(() => _ = ShowDialogAsync(new NotificationDialogViewModel(title, message)));
    }
}
