using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using ReactiveUI.Avalonia;
using PWAATExtractorSuite.ViewModels.Dialogs;

namespace PWAATExtractorSuite.Views.Dialogs;

public partial class NotificationDialogView : ReactiveUserControl<NotificationDialogViewModel>
{
    public NotificationDialogView()
    {
        Console.WriteLine("NotificationDialogView Constructor");
        this.InitializeComponent();

    }
}
