using R3;

namespace PWAATExtractorSuite.ViewModels.Dialogs;

/// <summary>
/// A title and a message, closed by its OK button.
/// </summary>
public class NotificationDialogViewModel(string title, string message)
{
    public BindableReactiveProperty<string> Title { get; } = new(title);
    public BindableReactiveProperty<string> Message { get; } = new(message);
}
