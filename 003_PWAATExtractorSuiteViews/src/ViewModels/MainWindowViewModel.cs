using PWAATExtractorSuite.Models;
using PWAATExtractorSuite.ViewModels.Binary;
using PWAATExtractorSuite.ViewModels.Cryptography;
using PWAATExtractorSuite.ViewModels.Scenario;
using R3;
using ReactiveUI;

namespace PWAATExtractorSuite.ViewModels;

/// <summary>
/// The menu and the current page; OnBoarding first, or the last workspace when the settings ask for
/// it and its file still exists.
/// </summary>
public class MainWindowViewModel : ReactiveObject
{
    private object _pageBeforeSettings;

    public MainWindowViewModel()
    {
        Menu = new MenuViewModel(this);
        _pageBeforeSettings = new OnBoardingViewModel(this);
        CurrentPage = new BindableReactiveProperty<object>(_pageBeforeSettings);

        Settings settings = Settings.Load();
        if (settings.OpenLastWorkspaceOnStartup && File.Exists(settings.LastWorkspace))
            OpenWorkspaceFile(settings.LastWorkspace);
    }

    public MenuViewModel Menu { get; }

    public BindableReactiveProperty<object> CurrentPage { get; }

    /// <summary>
    /// Shows a new, empty workspace page of the kind.
    /// </summary>
    public void Navigate(ExtractorType type) => CurrentPage.Value = CreatePage(type);

    private WorkspacePageViewModel CreatePage(ExtractorType type) => type switch
    {
        ExtractorType.Binary => new BinaryExtractorViewModel(this),
        ExtractorType.Scenario => new ScenarioExtractorViewModel(this),
        _ => new CryptographyExtractorViewModel(this)
    };

    public void ShowSettings()
    {
        if (CurrentPage.Value is not SettingsViewModel)
            _pageBeforeSettings = CurrentPage.Value;
        CurrentPage.Value = new SettingsViewModel(this);
    }

    /// <summary>
    /// Returns from the settings to the page shown before.
    /// </summary>
    public void Back() => CurrentPage.Value = _pageBeforeSettings;

    public async Task OpenWorkspaceAsync()
    {
        string? path = await PlatformServices.PickFileAsync("Open Workspace", null, "*" + WorkspaceFile.Extension);
        if (path is not null)
            OpenWorkspaceFile(path);
    }

    /// <summary>
    /// Shows the page of a workspace file, filled, and records it as the last workspace.
    /// </summary>
    public void OpenWorkspaceFile(string path)
    {
        WorkspaceFile file = WorkspaceFile.Read(path);
        WorkspacePageViewModel page = CreatePage(file.Type);
        page.Load(file);
        page.FilePath = path;
        CurrentPage.Value = page;
        Settings.RecordLastWorkspace(path);
    }

    /// <summary>
    /// Writes the current workspace to the file it came from, or asks where when there is none or
    /// when asked to (Save As).
    /// </summary>
    public async Task SaveWorkspaceAsync(bool askWhere)
    {
        if (CurrentPage.Value is not WorkspacePageViewModel page)
            return;

        string? path = askWhere ? null : page.FilePath;
        path ??= await PlatformServices.PickSaveFileAsync("Save Workspace", WorkspaceFile.Extension);
        if (path is null)
            return;

        page.ToFile().Write(path);
        page.FilePath = path;
        Settings.RecordLastWorkspace(path);
    }
}
