/*
 * TinyMessenger message that carries a project name and admin-mode and read-only flags to
 * subscribers.
 */
using TinyMessenger;

namespace BrilaRix.Model.EventBus
{
	public class ChangeTitleMessage : ITinyMessage
	{
		public object Sender { get; private set; }
		
		public string ProjectName { get; set; }
		public bool AdminMode { get; set; }
		public bool ReadOnly { get; set; }
	}
}
