/*
 * Maps the onboarding button's ViewModelType to an ExtractorType and navigates there; any value
 * other than Binary or Scenario opens Cryptography.
 */
using PWAATExtractorSuite.Models;
using ReactiveUI;
using ReactiveUI.Primitives;

namespace PWAATExtractorSuite.ViewModels;

public class OnBoardingViewModel(MainWindowViewModel main) : ReactiveObject
{
    public ReactiveCommand<ViewModelType, RxVoid> NavigateCommand { get; } = ReactiveCommand.Create<ViewModelType>(type => main.Navigate(type switch
    {
        ViewModelType.BinaryExtractor => ExtractorType.Binary,
        ViewModelType.ScenarioExtractor => ExtractorType.Scenario,
        _ => ExtractorType.Cryptography
    }));
}
