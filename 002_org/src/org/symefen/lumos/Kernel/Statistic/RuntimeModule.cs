/*
 * Reports how long the program has been running since initialize, formatted as a time span.
 */
using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Statistic
{
	public class RuntimeModule : Abstract4ValStatisticModule
	{
		private DateTime _startTime;

		public RuntimeModule() : base("Runtime")
		{
		}

		public override void initialize()
		{
			base.initialize();
			_startTime = DateTime.UtcNow;
		}

		protected override double? CurrentValue
		{
			// Depends on initialize having set the start time; before that call the start is
			// DateTime's default, and the value is very large.
			get { return (DateTime.UtcNow - _startTime).TotalSeconds; }
		}

		protected override string FormatDoubleValue(double input)
		{
			return FormatTimeSpan(TimeSpan.FromSeconds(input));
		}

		private string FormatTimeSpan(TimeSpan ts)
		{
			// Days appear only after one full day: 90061 seconds shows "1 day(s), 01:01:01", while
			// 3661 seconds shows "01:01:01".
			if (ts.Days > 0)
				return string.Format("{0:%d} day(s), {1:hh\\:mm\\:ss}", ts, ts);
			return string.Format("{0:hh\\:mm\\:ss}", ts);
		}
	}
}
