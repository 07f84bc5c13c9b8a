/*
 * Covers the workspace side of each page. This includes the wizard creating the root and its child
 * folders, and re-reading the children when the root changes. It also covers the Operation tab's
 * validity check, saving and opening .pwaatws files, and reopening the last workspace at start.
 * ToFile gives a page's folders as the data that would be saved.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using PWAATExtractorSuite.Models;
using PWAATExtractorSuite.ViewModels;
using PWAATExtractorSuite.ViewModels.Binary;
using PWAATExtractorSuite.ViewModels.Dialogs;
using PWAATExtractorSuite.ViewModels.Scenario;

namespace PWAATTests.Suite;

public class WorkspaceTests : SuiteTestBase
{
	[AvaloniaTheory]
	[InlineData("_Binary", "Original,Extracted,Inserted")]
	[InlineData("_Scenario", "Original,Extracted,Simplified,Desimplified,Inserted")]
	[InlineData("_Cryptography", "Original,Decrypted,Encrypted")]
	public async Task Wizard_CreatesTheRootAndEveryChildAndFillsTheWorkspaceTab(string page, string children)
	{
		var window = Start();

		WorkspaceFile workspace = (await RunWizard(window, page, PathOf("ws"))).ToFile();

		Assert.Equal(PathOf("ws"), workspace.RootFolder);
		// Folders lists the children in the page's own order.
		Assert.Equal(children.Split(','), workspace.Folders.Keys);
		Assert.All(workspace.Folders, f => Assert.Equal(PathOf("ws", f.Key), f.Value));
		// Directory listing order varies, so names are sorted into the expected order before
		// comparing; an extra or missing folder still fails.
		Assert.Equal(children.Split(','), Directory.GetDirectories(PathOf("ws")).Select(Path.GetFileName).Order().OrderBy(n => Array.IndexOf(children.Split(','), n)));
		Tab(window, "Operation");
		Assert.DoesNotContain(Visible<TextBlock>(window), t => t.Text == "Workspace is invalid!");
	}

	[AvaloniaFact]
	public async Task WizardCancel_ChangesNothing()
	{
		var window = Start();

		// Cancel leaves the root empty and creates no folder.
		WorkspaceFile workspace = (await RunWizard(window, "_Binary", PathOf("ws"), "Cancel")).ToFile();

		Assert.Equal("", workspace.RootFolder);
		Assert.False(Directory.Exists(PathOf("ws")));
	}

	[AvaloniaFact]
	public async Task BrowseAndLeavingTheBoxes_ReReadTheChildrenAndRecheckTheWorkspace()
	{
		var window = Start();
		Directory.CreateDirectory(PathOf("other", "Original"));
		Directory.CreateDirectory(PathOf("other", "Extracted"));
		var page = (BinaryExtractorViewModel)await RunWizard(window, "_Binary", PathOf("ws"));
		Tab(window, "Workspace");

		// Changing the root re-reads the children: Original and Extracted exist under "other" and
		// are taken from there, while Inserted does not exist there and keeps its ws path.
		Type(window, Visible<TextBox>(window).First(), PathOf("other"));

		Assert.Equal(PathOf("other", "Original"), page.WorkspaceTab.Directories[0].TargetFolder.Value);
		Assert.Equal(PathOf("ws", "Inserted"), page.WorkspaceTab.Directories[2].TargetFolder.Value);
		// Pointing Inserted at a folder that does not exist makes the workspace invalid.
		Type(window, Visible<TextBox>(window).Last(), PathOf("other", "Inserted"));
		Tab(window, "Operation");
		Assert.Contains(Visible<TextBlock>(window), t => t.Text == "Workspace is invalid!");

		Directory.CreateDirectory(PathOf("other", "Inserted"));
		Tab(window, "Workspace");
		Click(window, "Browse");
		// Browsing to "other" again, now that other/Inserted exists, makes all three children
		// valid.
		await Pick(window, PathOf("other"));
		await Until(() => page.OperationTab.IsWorkspaceValid.Value);
		Tab(window, "Operation");
		Assert.Contains(Visible<TextBlock>(window), t => t.Text == "Start Operation");
		Assert.Equal(PathOf("other", "Inserted"), page.WorkspaceTab.Directories[2].TargetFolder.Value);
	}

	[AvaloniaFact]
	public async Task WizardBrowse_PutsThePickedFolderInTheBox()
	{
		var window = Start();
		Menu(window, "_Cryptography");
		Click(window, "Initialization Wizard");

		Click(window, "Browse");
		await Pick(window, Root);
		// The picked folder arrives through the wizard's Completer, so the test waits for it
		// before reading the box.
		await Until(() => ((WizardDialogViewModel)Dialog(window)!).Completer.CompletionResult == Root);

		Assert.Equal(Root, Visible<TextBox>(window).Last().Text);
	}

	[AvaloniaFact]
	public async Task SaveAsThenOpenInAFreshStart_ShowsTheSamePageFilledAndSaveWritesBack()
	{
		var window = Start();
		await RunWizard(window, "_Binary", PathOf("ws"));
		Menu(window, "_Save As...");
		await Pick(window, PathOf("bin.pwaatws"));
		await Until(() => File.Exists(PathOf("bin.pwaatws")));
		// Save As records the file as the last workspace.
		Assert.Equal(PathOf("bin.pwaatws"), Settings.Load().LastWorkspace);

		window = Start();
		// OpenLastWorkspaceOnStartup was never turned on, so a fresh start still shows
		// on-boarding.
		Assert.IsType<OnBoardingViewModel>(Page(window));
		Menu(window, "_Open");
		await Pick(window, PathOf("bin.pwaatws"));
		await Until(() => Page(window) is BinaryExtractorViewModel);

		var page = (BinaryExtractorViewModel)Page(window)!;
		Assert.Equal(PathOf("ws", "Extracted"), page.WorkspaceTab.Directories[1].TargetFolder.Value);
		Assert.True(page.OperationTab.IsWorkspaceValid.Value);
		page.WorkspaceTab.Directories[1].TargetFolder.Value = PathOf("ws");
		Menu(window, "_Save");
		// Save writes the changed Extracted folder back to the same file.
		await Until(() => WorkspaceFile.Read(PathOf("bin.pwaatws")).Folders["Extracted"] == PathOf("ws"));
	}

	[AvaloniaFact]
	public async Task OpenWorkspaceButton_ShowsTheScenarioPageWithItsSpeakerFile()
	{
		File.WriteAllText(PathOf("speakers.json"), """{"Speakers": [{"Id": 512, "Name": "Phoenix"}]}""");
		// A Scenario workspace with only Original and a speaker file set, opened below from a
		// Binary page.
		new WorkspaceFile
		{
			Type = ExtractorType.Scenario,
			RootFolder = Root,
			Folders = new() { ["Original"] = PathOf("o") },
			SpeakerFile = PathOf("speakers.json")
		}.Write(PathOf("sc.pwaatws"));
		var window = Start();
		Menu(window, "_Binary");

		Click(window, "Open Binary Workspace");
		await Pick(window, PathOf("sc.pwaatws"));
		// Opening it switches to a Scenario page, even though a Binary page was showing.
		await Until(() => Page(window) is ScenarioExtractorViewModel);

		var page = (ScenarioExtractorViewModel)Page(window)!;
		Assert.Equal(PathOf("o"), page.WorkspaceTabViewModel.Directories[0].TargetFolder.Value);
		Assert.Equal("Phoenix", Assert.Single(page.SpeakerDefinitionTabViewModel.SpeakerDefinitions).Name.Value);
		// Only one of the five folders is set, so the workspace is invalid.
		Assert.False(page.OperationTabViewModel.IsWorkspaceValid.Value);
	}

	[AvaloniaFact]
	public void Start_OpensTheLastWorkspaceOnlyWhenTheSettingIsOn()
	{
		new WorkspaceFile { Type = ExtractorType.Binary, RootFolder = Root }.Write(PathOf("bin.pwaatws"));
		new Settings { LastWorkspace = PathOf("bin.pwaatws") }.Save();
		// A recorded last workspace alone is not opened at start.
		Assert.IsType<OnBoardingViewModel>(Page(Start()));

		new Settings { LastWorkspace = PathOf("bin.pwaatws"), OpenLastWorkspaceOnStartup = true }.Save();
		var page = Assert.IsType<BinaryExtractorViewModel>(Page(Start()));

		Assert.Equal(Root, page.WorkspaceTab.Workspace.TargetFolder.Value);
		// The opened page remembers the file it came from.
		Assert.Equal(PathOf("bin.pwaatws"), page.FilePath);
	}
}
