/*
 * A wizard task that only blocks the calling thread for Delay milliseconds and then reports
 * success; it is hidden from the summary, and its estimated time equals the delay.
 */
namespace Elrora.Shared.Wizards
{
	public class DelayTask : Task
	{
		private int _delay;

		public DelayTask(int delay)
		{
			_delay = delay;
			ShowInSummary = false;
			EstimatedTime = delay;
		}

		#region -	Properties	-
		public int Delay
		{
			get
			{
				return _delay;
			}
			set
			{
				_delay = value;
			}
		}
		#endregion

		#region -	Events	-
		#endregion

		#region -	Methods	-
		#region -	Protected Methods	-
		protected override bool Execute()
		{
			System.Threading.Thread.Sleep(Delay);

			return true;
		}
		#endregion

		#region -	Public Methods	-
		public override string GetTaskDescription(bool presentTense)
		{
			return "~";
		}
		#endregion
		#endregion
	}
}
