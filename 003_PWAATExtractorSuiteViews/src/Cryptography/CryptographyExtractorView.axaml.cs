/*
 * Avalonia user control whose typed ViewModel is a CryptographyExtractorViewModel and whose layout
 * comes from its markup.
 */
using Avalonia.Controls;
using ReactiveUI.Avalonia;
using PWAATExtractorSuite.ViewModels.Cryptography;

namespace PWAATExtractorSuite.Views.Cryptography;

public partial class CryptographyExtractorView : ReactiveUserControl<CryptographyExtractorViewModel>
{
    public CryptographyExtractorView()
    {
        // Loads the markup's controls, so named controls exist only after this call.
        InitializeComponent();
    }
}
