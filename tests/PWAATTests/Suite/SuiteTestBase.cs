using Avalonia;
using Avalonia.Controls;
using Avalonia.Dialogs;
using Avalonia.Dialogs.Internal;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;
using DialogHostAvalonia;
using PWAATExtractorSuite;
using PWAATExtractorSuite.ViewModels;
using PWAATExtractorSuite.ViewModels.Dialogs;
using PWAATExtractorSuite.Views;
using ReactiveUI.Avalonia;

[assembly: AvaloniaTestApplication(typeof(PWAATTests.Suite.SuiteTestBase))]

namespace PWAATTests.Suite;

/// <summary>
/// Starts the suite's main window as App does, on the headless platform, with the settings file in
/// the test's folder; clicks its buttons and menu items by caption.
/// </summary>
public abstract class SuiteTestBase : TestFiles
{
	public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>()
		.UseHeadless(new AvaloniaHeadlessPlatformOptions())
		.UseReactiveUI(_ => { })
		.UseManagedSystemDialogs();

	protected SuiteTestBase()
	{
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", PathOf("config"));
	}

	private static Window? _lastWindow;

	/// <summary>Opens the main window; the previous test's window is closed first.</summary>
	protected static MainWindow Start()
	{
		_lastWindow?.Close();
		var window = new MainWindow { DataContext = new MainWindowViewModel() };
		_lastWindow = window;
		window.Show();
		Dispatcher.UIThread.RunJobs();
		return window;
	}

	protected static MainWindowViewModel Main(Window window) => (MainWindowViewModel)window.DataContext!;

	protected static object? Page(Window window) => Main(window).CurrentPage.Value;

	/// <summary>The content of the dialog open in the window, or null.</summary>
	protected static object? Dialog(Window window) =>
		window.GetVisualDescendants().OfType<DialogHost>().Single().CurrentSession?.Content;

	/// <summary>Clicks, with the mouse, the visible button with this caption.</summary>
	protected static void Click(Window window, string caption)
	{
		Dispatcher.UIThread.RunJobs();
		AvaloniaHeadlessPlatform.ForceRenderTimerTick();
		Dispatcher.UIThread.RunJobs();
		Button button = window.GetVisualDescendants().OfType<Button>()
			.Last(b => b.IsEffectivelyVisible && (b.Content as TextBlock)?.Text == caption);
		Point center = button.TranslatePoint(new Point(button.Bounds.Width / 2, button.Bounds.Height / 2), window)!.Value;
		window.MouseDown(center, MouseButton.Left);
		window.MouseUp(center, MouseButton.Left);
		Dispatcher.UIThread.RunJobs();
	}

	/// <summary>Clicks the menu item with this header, such as "_Open".</summary>
	protected static void Menu(Window window, string header, int occurrence = 0)
	{
		MenuItem item = window.GetLogicalDescendants().OfType<MenuItem>().Where(m => (string?)m.Header == header).ElementAt(occurrence);
		item.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
		Dispatcher.UIThread.RunJobs();
	}

	/// <summary>
	/// Answers the file or folder picker that the window opened with a path; returns the folder the
	/// picker opened in.
	/// </summary>
	protected static async Task<string> Pick(Window window, string path)
	{
		ManagedFileChooserViewModel? chooser = null;
		await Until(() => (chooser = window.OwnedWindows.SelectMany(w => w.GetVisualDescendants())
			.OfType<ManagedFileChooser>().FirstOrDefault()?.DataContext as ManagedFileChooserViewModel) is not null);
		string openedIn = chooser!.Location;
		if (chooser.SelectingFolder)
		{
			chooser.Navigate(path);
			chooser.Ok();
		}
		else
		{
			chooser.Navigate(Path.GetDirectoryName(path)!);
			chooser.FileName = Path.GetFileName(path);
			if (chooser.Items.FirstOrDefault(i => i.Path == path) is { } item)
				chooser.SelectedItems.Add(item);
			chooser.Ok();
		}
		await Until(() => window.OwnedWindows.Count == 0);
		return openedIn;
	}

	/// <summary>Opens a new page from File > New and runs its wizard with a typed root.</summary>
	protected static async Task<WorkspacePageViewModel> RunWizard(Window window, string menuHeader, string root, string button = "OK")
	{
		Menu(window, menuHeader);
		Click(window, "Initialization Wizard");
		Assert.IsType<WizardDialogViewModel>(Dialog(window));
		Type(window, Visible<TextBox>(window).Last(), root);
		Click(window, button);
		await Until(() => Dialog(window) is null);
		return (WorkspacePageViewModel)Page(window)!;
	}

	/// <summary>Selects the page's tab with this header.</summary>
	protected static void Tab(Window window, string header)
	{
		window.GetVisualDescendants().OfType<TabItem>().Single(t => (string?)t.Header == header).IsSelected = true;
		Dispatcher.UIThread.RunJobs();
		window.UpdateLayout();
	}

	/// <summary>Types into a text box and leaves it, as a user moving on to the next control.</summary>
	protected static void Type(Window window, TextBox box, string text)
	{
		box.Focus();
		box.Text = text;
		Visible<Button>(window).First().Focus();
		Dispatcher.UIThread.RunJobs();
	}

	protected static IEnumerable<T> Visible<T>(Window window) where T : Visual =>
		window.GetVisualDescendants().OfType<T>().Where(c => c.IsEffectivelyVisible);

	protected static async Task Until(Func<bool> condition)
	{
		for (int i = 0; i < 500 && !condition(); i++)
		{
			Dispatcher.UIThread.RunJobs();
			await Task.Delay(10);
		}
		Assert.True(condition());
	}
}
