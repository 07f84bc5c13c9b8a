/*
 * Code-behind for a ReactiveUI user control whose ViewModel property is typed as MenuViewModel.
 */
using ReactiveUI;
using ReactiveUI.Avalonia;
using PWAATExtractorSuite.ViewModels;

namespace PWAATExtractorSuite.Views
{
    public partial class MenuView : ReactiveUserControl<MenuViewModel>
    {
        public MenuView()
        {
            // Builds the control from its paired XAML markup.
            InitializeComponent();
        }
    }
}
