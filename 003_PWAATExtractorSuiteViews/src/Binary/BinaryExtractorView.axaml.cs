/*
 * Reactive Avalonia user control that displays a BinaryExtractorViewModel through its paired
 * markup layout.
 */
using Avalonia.Controls;
using ReactiveUI.Avalonia;

namespace PWAATExtractorSuite.Views.Binary;

public partial class BinaryExtractorView : ReactiveUserControl<ViewModels.Binary.BinaryExtractorViewModel>
{
    public BinaryExtractorView()
    {
        InitializeComponent();
    }
}
