/*
 * Avalonia user control whose ReactiveUserControl base types its view model as
 * BinaryOperationTabViewModel.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using PWAATExtractorSuite.ViewModels.Binary;
using ReactiveUI.Avalonia;

namespace PWAATExtractorSuite.Views.Binary;

public partial class BinaryOperationTab : ReactiveUserControl<BinaryOperationTabViewModel>
{
	public BinaryOperationTab()
	{
		// Loads the paired XAML layout, so named controls exist only after this call.
		InitializeComponent();
	}
}
