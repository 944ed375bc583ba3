using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.Views
{
    /// <summary>
    /// The view of DataConsentSettingsViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class DataConsentSettingsView : UserControl
    {
        public DataConsentSettingsView()
        {
            InitializeComponent();
        }
    }
}
