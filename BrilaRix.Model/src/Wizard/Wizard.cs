/*
 * Data shapes for wizards: each Wizard pairs an application and a market, each with a key, with an
 * image, an enabled flag, criteria and response sets, and WizardSet groups wizards into one list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace BrilaRix.Model.Wizard
{
	[Serializable]
	public class Wizard
	{
		public virtual string Application { get; set; }
		public virtual string ApplicationKey { get; set; }

		public virtual bool Enabled { get; set; }
		public virtual string Market { get; set; }
		public virtual string MarketKey { get; set; }
		public virtual string Image { get; set; }
		public virtual List<Criterion> Criterias { get; set; }
		public virtual List<Set> ResponseSets { get; set; }
	}

	public class WizardSet
	{
		public List<Wizard> Wizards { get; set; }
	}
}
