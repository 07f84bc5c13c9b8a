/*
 * Avalonia view for a cryptography operation tab, typed to its view model, with no logic of its
 * own.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using ReactiveUI.Avalonia;
using PWAATExtractorSuite.Models;
using PWAATExtractorSuite.ViewModels.Cryptography;

namespace PWAATExtractorSuite.Views.Cryptography;

public partial class CryptographyOperationTab : ReactiveUserControl<CryptographyOperationTabViewModel>
{
    public CryptographyOperationTab()
    {
        // Builds the controls from the tab's markup; they don't exist before this call.
        InitializeComponent();
    }
}
