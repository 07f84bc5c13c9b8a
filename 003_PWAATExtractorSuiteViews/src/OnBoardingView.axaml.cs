/*
 * Avalonia view for OnBoardingViewModel that loads its XAML layout and, through ReactiveUI
 * activation, writes a console message each time the view is activated.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ReactiveUI.Primitives.Disposables;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using PWAATExtractorSuite.ViewModels;
using ReactiveUI;
using ReactiveUI.Avalonia;

namespace PWAATExtractorSuite.Views;

public partial class OnBoardingView : ReactiveUserControl<OnBoardingViewModel>
{
    public OnBoardingView()
    {
        InitializeComponent();
        // Activate is called on every activation, not once per construction.
        this.WhenActivated(Activate);
    }

    private void Activate(MultipleDisposable obj)
    {
        Console.WriteLine("OnBoardingView Activated");
    }
}
