/*
 * License that holds a trial flag and a day count. The valid license is one shared static
 * instance, and only BuildInValidLicense creates trial instances, which carry a day count.
 */
namespace BrilaRix.Runtime.Security
{
	public class EsmLicense : System.ComponentModel.License
	{
		public static EsmLicense BuildValidLicense = new EsmLicense(false);

		private readonly bool _trila;
		private int _daysLeft;

        private EsmLicense(bool trial) {
			_trila = trial;
		}

		public static EsmLicense BuildInValidLicense(int daysLeft)
		{
			return new EsmLicense(true) {_daysLeft = daysLeft};
		}

		public override void Dispose()
		{

		}

		public override string LicenseKey
		{
			get
			{
				return "";
			}
		}

		public int DaysLeft()
		{
			return _daysLeft;
		}

		public bool IsTrial()
		{
			return _trila;
		}
    }
}
