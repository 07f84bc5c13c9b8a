using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using ReactiveUI.Avalonia;
using PWAATExtractorSuite.ViewModels.Dialogs;

namespace PWAATExtractorSuite.Views.Dialogs;

public class NotificationDialogView : ReactiveUserControl<NotificationDialogViewModel>
{
    public NotificationDialogView()
    {
        Console.WriteLine("NotificationDialogView Constructor");
        this.InitializeComponent();

    }

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.9.0")]
    [ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            global::Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);

        }
    }
}
