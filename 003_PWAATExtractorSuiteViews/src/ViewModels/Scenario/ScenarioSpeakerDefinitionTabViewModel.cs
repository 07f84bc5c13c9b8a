/*
 * Keeps the speaker grid and the speaker JSON file in step. Load replaces the rows with the file's
 * speakers, and every command that changes rows calls Save, which writes the whole list back as
 * indented JSON. Browse, Validate and Refresh all end in Load. Read and write errors go to the
 * notification dialog instead of being thrown.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using PWAAT_scenario_extractor.Simplifier;
using ReactiveUI;
using ReactiveUI.Primitives;

namespace PWAATExtractorSuite.ViewModels.Scenario;

/// <summary>
/// The speaker file (SpeakerIdData JSON) and its speakers; every edit of the grid writes the file at
/// once, so Simplify reads what the grid shows.
/// </summary>
public class ScenarioSpeakerDefinitionTabViewModel : ReactiveObject
{
    public ScenarioSpeakerDefinitionTabViewModel()
    {
        ValidateFilePathCommand = ReactiveCommand.Create(Load);
        BrowseCommand = ReactiveCommand.CreateFromTask(async () =>
        {
            string? path = await PlatformServices.PickFileAsync("Speaker Definition File", null, "*.json");
            if (path is null)
                return;
            FileSelector.FilePath.Value = path;
            Load();
        });
        OpenCommand = ReactiveCommand.CreateFromTask(() => PlatformServices.OpenInSystemAsync(FileSelector.FilePath.Value));
        RefreshCommand = ReactiveCommand.Create(Load);
        AddRowCommand = ReactiveCommand.Create(() =>
        {
            // The new id is one past the largest id in the grid, or 0 when the grid is empty: ids
            // 0, 3 and 5 give 6. With an empty path the row is added, but Save writes nothing.
            SpeakerDefinitions.Add(new SpeakerDefinitionViewModel(SpeakerDefinitions.Select(s => s.Id.Value + 1).DefaultIfEmpty(0).Max(), string.Empty));
            Save();
        });
        // Both update commands ignore their row argument, because Save serializes every row's
        // current values.
        UpdateIdCommand = ReactiveCommand.Create<SpeakerDefinitionViewModel>(_ => Save());
        UpdateNameCommand = ReactiveCommand.Create<SpeakerDefinitionViewModel>(_ => Save());
        DeleteRowCommand = ReactiveCommand.Create<SpeakerDefinitionViewModel>(row =>
        {
            SpeakerDefinitions.Remove(row);
            Save();
        });
    }

    public FileSelectorViewModel FileSelector { get; } = new("Speaker Definition");

    public ObservableCollection<SpeakerDefinitionViewModel> SpeakerDefinitions { get; } = [];

    public ReactiveCommand<RxVoid, RxVoid> ValidateFilePathCommand { get; }
    public ReactiveCommand<RxVoid, RxVoid> BrowseCommand { get; }
    public ReactiveCommand<RxVoid, RxVoid> OpenCommand { get; }
    public ReactiveCommand<RxVoid, RxVoid> RefreshCommand { get; }
    public ReactiveCommand<RxVoid, RxVoid> AddRowCommand { get; }
    public ReactiveCommand<SpeakerDefinitionViewModel, RxVoid> UpdateIdCommand { get; }
    public ReactiveCommand<SpeakerDefinitionViewModel, RxVoid> UpdateNameCommand { get; }
    public ReactiveCommand<SpeakerDefinitionViewModel, RxVoid> DeleteRowCommand { get; }

    /// <summary>
    /// Lists the speakers of the file at the path (none for an empty path); a path that names no file,
    /// or a file that is not speaker JSON, empties the list and is reported in the notification dialog.
    /// </summary>
    public void Load()
    {
        string path = FileSelector.FilePath.Value;
        // Clearing first means an empty path or a failed read leaves no rows from the previous
        // file.
        SpeakerDefinitions.Clear();
        if (path.Length == 0)
            return;

        try
        {
            if (!File.Exists(path))
                throw new FileNotFoundException($"{path} does not exist; Add Row creates it.");
            // A file holding JSON null gives no speakers rather than an error.
            var data = JsonConvert.DeserializeObject<SpeakerIdData>(File.ReadAllText(path)) ?? new SpeakerIdData();
            foreach (SpeakerId speaker in data.Speakers)
                SpeakerDefinitions.Add(new SpeakerDefinitionViewModel(speaker.Id, speaker.Name));
        }
        catch (Exception exception)
        {
            // Newtonsoft's JsonException gets the path as a prefix; other errors, such as the
            // missing file, show their own message.
            PlatformServices.ShowNotification("Speaker Definition File not loaded", exception is JsonException
                ? $"{path} is not a speaker definition file: {exception.Message}"
                : exception.Message);
        }
    }

    private void Save()
    {
        // With no path there is nowhere to write, so edits stay only in the grid.
        if (FileSelector.FilePath.Value.Length == 0)
            return;

        var data = new SpeakerIdData
        {
            Speakers = SpeakerDefinitions.Select(s => new SpeakerId { Id = s.Id.Value, Name = s.Name.Value }).ToList()
        };
        try
        {
            // The whole file is rewritten on each edit, in the order of the grid's rows.
            File.WriteAllText(FileSelector.FilePath.Value, JsonConvert.SerializeObject(data, Formatting.Indented));
        }
        catch (Exception exception)
        {
            PlatformServices.ShowNotification("Speaker Definition File not written", exception.Message);
        }
    }
}
