using System;
using System.Collections.ObjectModel;

namespace BrilaRix.Model.Wizard
{
	/// <summary>
	/// One question of a wizard, with the choices that answer it.
	/// </summary>
	[Serializable]
	public class Criterion
	{
		public virtual int Id { get; set; }
		public virtual string Caption { get; set; }
		public virtual ObservableCollection<Choice> Choices { get; set; }
	}

	[Serializable]
	public class Choice
	{
		public virtual int Id { get; set; }
		public virtual string Text { get; set; }
	}
}
