/*
 * What a dialog shows: its title, message and button names, and the messages sent on yes or no.
 */
namespace ObdaZa
{
	public class TipsBean
	{
		public int id;
		public string title;
		public string message;
		public string[] buttonNames;
		public MessageBase[] yesmsgs;
		public MessageBase[] nomsgs;
		public bool isSystemCtrl = true;
	}
}
