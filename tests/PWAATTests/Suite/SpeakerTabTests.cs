/*
 * Exercises the Speaker Definition tab of a Scenario page. A speaker file is loaded by typing its
 * path or browsing, listed in the grid and reloaded by Refresh, and Add Row, cell edits and Delete
 * rewrite it at once. Failed loads and writes show notification dialogs, which Report reads and
 * closes, and the tab keeps working afterwards.
 */
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using Newtonsoft.Json;
using PWAAT_scenario_extractor.Simplifier;
using PWAATExtractorSuite.ViewModels.Dialogs;
using PWAATExtractorSuite.ViewModels.Scenario;

namespace PWAATTests.Suite;

public class SpeakerTabTests : SuiteTestBase
{
	private const string Speakers = """{"Speakers": [{"Id": 512, "Name": "Phoenix"}, {"Id": 3, "Name": "Maya"}]}""";

	private static (Window, ScenarioSpeakerDefinitionTabViewModel) Open()
	{
		var window = Start();
		Menu(window, "_Scenario");
		Tab(window, "Speaker Definition");
		// The grid and path box are found by visibility, so the expander must be open first.
		Visible<Expander>(window).Single().IsExpanded = true;
		return (window, ((ScenarioExtractorViewModel)Page(window)!).SpeakerDefinitionTabViewModel);
	}

	private static string[] Names(ScenarioSpeakerDefinitionTabViewModel tab) => tab.SpeakerDefinitions.Select(s => $"{s.Id.Value}={s.Name.Value}").ToArray();

	private string[] NamesInFile(string path) =>
		JsonConvert.DeserializeObject<SpeakerIdData>(File.ReadAllText(path))!.Speakers.Select(s => $"{s.Id}={s.Name}").ToArray();

	/// <summary>Edits a grid cell as a user: begin editing, type, leave the cell's text box.</summary>
	private static void Edit(Window window, int row, int column, string text)
	{
		DataGrid grid = Visible<DataGrid>(window).Single();
		grid.SelectedIndex = row;
		grid.CurrentColumn = grid.Columns[column];
		grid.BeginEdit();
		// Lets the grid build the cell's editing text box before the test searches for it.
		Avalonia.Threading.Dispatcher.UIThread.RunJobs();
		// The only visible text box inside a grid cell is the one being edited; the path box lies
		// outside the grid.
		TextBox box = Visible<TextBox>(window).Single(b => b.FindAncestorOfType<DataGridCell>() is not null);
		Type(window, box, text);
		grid.CommitEdit();
	}

	/// <summary>The open notification dialog as "title: message"; OK closes it.</summary>
	private static string Report(Window window)
	{
		var report = Assert.IsType<NotificationDialogViewModel>(Dialog(window));
		Click(window, "OK");
		return $"{report.Title.Value}: {report.Message.Value}";
	}

	/// <summary>Types into the path box and leaves it with the Tab key.</summary>
	private static void TypeAndTab(Window window, TextBox box, string text)
	{
		box.Focus();
		box.Text = text;
		// Leaves the box with the Tab key rather than by focusing a button, as Type does.
		window.KeyPress(Key.Tab, RawInputModifiers.None, PhysicalKey.Tab, null);
		Avalonia.Threading.Dispatcher.UIThread.RunJobs();
	}

	[AvaloniaFact]
	public void PathsThatNameNoSpeakerFile_AndFailedWrites_AreReportedAndTheProgramGoesOn()
	{
		File.WriteAllText(PathOf("speakers.json"), Speakers);
		File.WriteAllText(PathOf("sc0.txt"), "Text(\"Hi\");");
		var (window, tab) = Open();
		TextBox path = Visible<TextBox>(window).First();
		TypeAndTab(window, path, PathOf("speakers.json"));

		// A missing file is reported and empties the list.
		TypeAndTab(window, path, PathOf("speakrs.json"));
		Assert.Equal($"Speaker Definition File not loaded: {PathOf("speakrs.json")} does not exist; Add Row creates it.", Report(window));
		Assert.Empty(tab.SpeakerDefinitions);

		TypeAndTab(window, path, PathOf("sc0.txt"));
		Assert.StartsWith($"Speaker Definition File not loaded: {PathOf("sc0.txt")} is not a speaker definition file", Report(window));

		// For a path in a missing folder, the load report is dismissed, and then Add Row fails to
		// write the file and reports that.
		TypeAndTab(window, path, PathOf("no folder", "speakers.json"));
		Report(window);
		Click(window, "Add Row");
		string written = Report(window);
		Assert.StartsWith("Speaker Definition File not written: ", written);
		Assert.Contains(PathOf("no folder", "speakers.json"), written);

		// Going back to a good file loads it without any dialog.
		TypeAndTab(window, path, PathOf("speakers.json"));
		Assert.Null(Dialog(window));
		Assert.Equal(["512=Phoenix", "3=Maya"], Names(tab));
	}

	[AvaloniaFact]
	public void TypedPath_ListsTheSpeakersAndRefreshReloadsThem()
	{
		File.WriteAllText(PathOf("speakers.json"), Speakers);
		var (window, tab) = Open();

		Type(window, Visible<TextBox>(window).First(), PathOf("speakers.json"));
		Assert.Equal(["512=Phoenix", "3=Maya"], Names(tab));

		// Refresh must reread the file, not keep the list it already holds.
		File.WriteAllText(PathOf("speakers.json"), """{"Speakers": [{"Id": 7, "Name": "Gumshoe"}]}""");
		Click(window, "Refresh");
		Assert.Equal(["7=Gumshoe"], Names(tab));
	}

	[AvaloniaFact]
	public async Task Browse_LoadsThePickedFile()
	{
		File.WriteAllText(PathOf("speakers.json"), Speakers);
		var (window, tab) = Open();

		Click(window, "Browse");
		await Pick(window, PathOf("speakers.json"));

		// Loading can lag behind the picker closing, so the test waits for the rows.
		await Until(() => tab.SpeakerDefinitions.Count == 2);
		Assert.Equal(PathOf("speakers.json"), tab.FileSelector.FilePath.Value);
	}

	[AvaloniaFact]
	public void AddRowEditingAndDelete_WriteTheFileAtOnce()
	{
		var (window, tab) = Open();
		Type(window, Visible<TextBox>(window).First(), PathOf("new.json"));
		// A path to a missing file is reported, not refused; Add Row then creates the file.
		Assert.Contains("Add Row creates it", Report(window));

		Click(window, "Add Row");
		Click(window, "Add Row");
		// New rows get the ids 0 and 1 and an empty name, and each Add Row writes the file.
		Assert.Equal(["0=", "1="], NamesInFile(PathOf("new.json")));

		Edit(window, 0, 0, "512");
		Edit(window, 0, 1, "Phoenix");
		Assert.Equal(["512=Phoenix", "1="], NamesInFile(PathOf("new.json")));

		Click(window, "Delete");
		// After Delete, the file holds only 512=Phoenix.
		Assert.Equal(["512=Phoenix"], NamesInFile(PathOf("new.json")));
	}
}
