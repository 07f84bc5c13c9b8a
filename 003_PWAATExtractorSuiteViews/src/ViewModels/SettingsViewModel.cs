using PWAATExtractorSuite.Models;
using ReactiveUI;
using ReactiveUI.Primitives;

namespace PWAATExtractorSuite.ViewModels;

/// <summary>
/// Apply writes the settings file, Save writes it and returns to the page before, Back returns
/// without writing.
/// </summary>
public class SettingsViewModel : ReactiveObject
{
    public SettingsViewModel(MainWindowViewModel main)
    {
        ApplyCommand = ReactiveCommand.Create(Settings.Save);
        SaveCommand = ReactiveCommand.Create(() =>
        {
            Settings.Save();
            main.Back();
        });
        BackCommand = ReactiveCommand.Create(main.Back);
    }

    public Settings Settings { get; } = Settings.Load();

    public ReactiveCommand<RxVoid, RxVoid> ApplyCommand { get; }
    public ReactiveCommand<RxVoid, RxVoid> SaveCommand { get; }
    public ReactiveCommand<RxVoid, RxVoid> BackCommand { get; }
}
