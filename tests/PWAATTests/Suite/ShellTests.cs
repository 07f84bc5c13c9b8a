/*
 * Checks the main window's shell on the headless platform: the start page, and opening pages from
 * the on-boarding buttons and the File > New menu. It also covers Apply, Save and Back on the
 * settings page, the About dialog and Exit.
 */
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using PWAATExtractorSuite.Models;
using PWAATExtractorSuite.ViewModels;
using PWAATExtractorSuite.ViewModels.Binary;
using PWAATExtractorSuite.ViewModels.Cryptography;
using PWAATExtractorSuite.ViewModels.Dialogs;
using PWAATExtractorSuite.ViewModels.Scenario;
using PWAATExtractorSuite.Views;
using PWAATExtractorSuite.Views.Scenario;

namespace PWAATTests.Suite;

public class ShellTests : SuiteTestBase
{
	[AvaloniaFact]
	public void Start_ShowsTheMenuAndTheOnBoardingPage()
	{
		var window = Start();

		Assert.IsType<OnBoardingViewModel>(Page(window));
		Assert.Single(window.GetVisualDescendants().OfType<MenuView>());
		Assert.Single(window.GetVisualDescendants().OfType<OnBoardingView>());
	}

	[AvaloniaFact]
	public void OnBoardingButtonsAndFileNew_ShowANewPageOfThatKind()
	{
		var window = Start();

		Click(window, "Scenario (.mdt)");
		var scenario = Assert.IsType<ScenarioExtractorViewModel>(Page(window));
		Assert.Single(window.GetVisualDescendants().OfType<ScenarioExtractorView>());
		Menu(window, "_Binary");
		Assert.IsType<BinaryExtractorViewModel>(Page(window));
		Menu(window, "_Scenario");
		// Each menu choice makes a new page, even when that kind of page is already shown.
		Assert.NotSame(scenario, Assert.IsType<ScenarioExtractorViewModel>(Page(window)));
		Menu(window, "_Cryptography");
		Assert.IsType<CryptographyExtractorViewModel>(Page(window));
		// A fresh Start closes the previous window and begins again on the on-boarding page.
		window = Start();
		Click(window, "Binary (.bin, .cho)");
		Assert.IsType<BinaryExtractorViewModel>(Page(window));
		window = Start();
		Click(window, "Decrypt/Encrypt (Any File)");
		Assert.IsType<CryptographyExtractorViewModel>(Page(window));
	}

	[AvaloniaFact]
	public void Settings_ApplyWritesSaveWritesAndReturnsBackReturnsWithoutWriting()
	{
		var window = Start();
		Menu(window, "_Binary");
		object binary = Page(window)!;

		const string box = "Open Last Workspace on Startup";

		Menu(window, "_Settings");
		Click(window, box);
		Click(window, "Back");
		Assert.Same(binary, Page(window));
		// Back drops the change, so no settings file is written.
		Assert.False(File.Exists(Settings.FilePath));

		Menu(window, "_Settings");
		Click(window, box);
		Click(window, "Apply");
		// Apply saves but stays on the settings page.
		Assert.IsType<SettingsViewModel>(Page(window));
		Assert.True(Settings.Load().OpenLastWorkspaceOnStartup);

		Click(window, box);
		Click(window, "Save");
		// Save writes the unticked box and returns to the page shown before Settings.
		Assert.Same(binary, Page(window));
		Assert.False(Settings.Load().OpenLastWorkspaceOnStartup);
	}

	[AvaloniaFact]
	public void About_ShowsTheNotificationDialogAndOkClosesIt()
	{
		var window = Start();

		Menu(window, "_About");
		var about = Assert.IsType<NotificationDialogViewModel>(Dialog(window));
		Assert.Equal("PWAAT Extractor Suite", about.Title.Value);
		Assert.Contains("Scenario workspace", about.Message.Value);
		Click(window, "OK");

		Assert.Null(Dialog(window));
	}

	[AvaloniaFact]
	public void Exit_ClosesTheMainWindow()
	{
		var window = Start();

		Menu(window, "_Exit");

		// Closing the window leaves it hidden.
		Assert.False(window.IsVisible);
	}
}
