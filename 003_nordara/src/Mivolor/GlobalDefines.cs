/*
 * Holds compile-time constants: integer timing values grouped under an OrganView prefix, and two
 * portal URLs that differ only in their action query parameter.
 */
namespace nordara.Mivolor
{
	public class GlobalDefines
	{
		public const int OrganViewPortTimer = 200;
		public const int OrganViewScanCheckDuration = 25;
		public const int OrganViewDefaultBlinkInterval = 250;

		public const int OrganViewLocalizationScanDuration = 10000;
		public const int OrganViewDiagnosticScanDuration = 10000;
		public const int OrganViewMetaTherapyScanDuration = 10000;


		public const string RegistryURL = "http://registry.example/appentry/portal.aspx?action=userRegistry";
		public const string EmailChangeURL = "http://registry.example/appentry/portal.aspx?action=emailChange";

		public GlobalDefines()
		{
		}
	}
}
