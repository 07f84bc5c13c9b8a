using Avalonia.Controls;
using PWAATExtractorSuite.ViewModels;
using ReactiveUI;
using ReactiveUI.Avalonia;

namespace PWAATExtractorSuite.Views;

/// <summary>
/// Represents the settings view for the PWAAT Extractor Suite application.
/// </summary>
public partial class SettingsView : ReactiveUserControl<SettingsViewModel>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="SettingsView"/> class.
	/// </summary>
	public SettingsView()
	{
		// Builds the buttons and checkbox declared in SettingsView.axaml; none exist before this
		// call.
		InitializeComponent();
	}
}
