/*
 * License provider that accepts a serial number stored in the registry, or else one read from the
 * component's LicenseKey property, which is then stored. Without an accepted serial it returns a
 * trial license whose remaining days are counted from a start date held in the registry.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace BrilaRix.Runtime.Security
{
	public class EsmLicenseProvider : LicenseProvider
	{
		private int _trialDays = 90;

		/// <summary>
		/// Two digits, a dash, two digits, any single character, two digits, a dash and five
		/// digits, anchored at both ends.
		/// </summary>
		private string _expression = @"^\d\d-\d\d.\d\d-\d\d\d\d\d$";

        private RegistryManager _registryManager = RegistryManager.Instance;

		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
			if (!IsValidApp()) {
				string key = GetKey(type, instance);
				// A key that matches the pattern is written to the registry, so later calls pass
				// through IsValidApp without reading the property again.
				if (key != null && ValidateKey(key)) {
					_registryManager.SetValue(RegistryManager.SERIAL_NUMBER, key);
					return EsmLicense.BuildValidLicense;
				}
				return EsmLicense.BuildInValidLicense(GetTrialDaysLeft());
			}
			return EsmLicense.BuildValidLicense;
		}

		private int GetTrialDaysLeft() 
		{
			// The value stored under DAYS_LEFT is parsed as a start date. For example, a start 100
			// days ago gives 90 - 100 = -10, which is clamped to 0.
			DateTime startDate = Convert.ToDateTime(_registryManager.GetValue(RegistryManager.DAYS_LEFT), CultureInfo.InvariantCulture);
			int daysFromStart = (int)(DateTime.Now - startDate).TotalDays;
			int daysLeft = _trialDays - daysFromStart;
			return daysLeft < 0 ? 0 : daysLeft;
		}

		private bool ValidateKey(string key) 
		{
			Regex regex = new Regex(_expression);
			return regex.Match(key).Success;
		}

		private bool IsValidApp() 
		{
			string pqq = _registryManager.GetValue(RegistryManager.SERIAL_NUMBER);
			if (string.IsNullOrEmpty(pqq))
			{
				return false;
			}
			return ValidateKey(pqq);
		}

		private string GetKey(Type type, object instance) 
		{
			// Reflection on the requested type; when the property exists its value is read from
			// the given instance and cast to string.
			if (type.GetProperty("LicenseKey") != null) {
				return (string)type.GetProperty("LicenseKey").GetValue(instance, null);
			}
			return null;
		}
	}
}
