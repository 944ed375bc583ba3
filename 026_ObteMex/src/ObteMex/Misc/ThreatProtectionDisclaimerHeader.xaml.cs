namespace ObteMex.Misc
{
	/// <summary>
	/// Interaction logic for ThreatProtectionDisclaimerHeader.xaml
	/// </summary>
	public partial class ThreatProtectionDisclaimerHeader
	{
		/// <summary>
		/// InitializeComponent loads the XAML layout, so named elements exist only after it.
		/// </summary>
		public ThreatProtectionDisclaimerHeader()
		{
			InitializeComponent();
		}
	}
}
