/*
 * Avalonia user control whose layout and content come from its paired markup.
 */
using Avalonia.Controls;
using PWAATExtractorSuite.ViewModels.Scenario;

namespace PWAATExtractorSuite.Views.Scenario
{
    public partial class ScenarioSpeakerDefinitionTab : UserControl
    {
        public ScenarioSpeakerDefinitionTab()
        {
            // Builds the markup-declared child controls before the control is used.
            InitializeComponent();
        }
    }
}
