using Avalonia.Controls;
using PWAATExtractorSuite.ViewModels;

namespace PWAATExtractorSuite.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        // The view models reach the pickers and the launcher through the main window.
        PlatformServices.TopLevel = this;
    }
}
