/*
 * Tracks a numeric statistic across sessions: a history of earlier values, a maximum and a running
 * total, stored as attributes of a tree item and combined with a current value that the subclass
 * supplies. Loading reads the history back, and saving writes the current value in front of it.
 * The display text reports the current value, the average, the maximum and the total.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Resource;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Statistic
{
	public abstract class Abstract4ValStatisticModule : AbstractStatisticModule
	{
		private readonly List<double> _lastValues = new List<double>();

		private double _maxValue;
		private double _totalValue;

		protected Abstract4ValStatisticModule(string name) : base(name)
		{
		}

		protected virtual string FormatDoubleValue(double input)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:0.00}", input);
		}

		public override string ToDisplayString()
		{
			StringBuilder sb = new StringBuilder();
			IEnumerable<double> values = _lastValues;

			double? current = CurrentValue;
			if (current != null)
			{
				double valcur = current.Value;
				sb.AppendFormat("Current {0}: {1}", Name, FormatDoubleValue(valcur)).AppendLine();
				values = values.Prepend(valcur);

				// Showing the text also raises the stored maximum, so a later save keeps that peak
				// even if the current value has dropped.
				if (_maxValue < valcur)
					_maxValue = valcur;
			}

			sb.AppendFormat("Average {0}: {1}", Name, FormatDoubleValue(values.Average())).AppendLine();
			sb.AppendFormat("Maximum {0}: {1}", Name, FormatDoubleValue(_maxValue)).AppendLine();
			sb.AppendFormat("Total {0}: {1}", Name, FormatDoubleValue(_totalValue + (current != null ? current.Value : 0.0)))
				.AppendLine();
			return sb.ToString();
		}

		public override void loadValues(ManagedTreeItem item)
		{
			base.loadValues(item);
			_lastValues.Clear();
			foreach (Pair<string, object> attribute in item.Attributes)
			{
				double value;
				// Attributes that don't convert to a number are skipped. "Max" and "Total" are
				// special keys; every other key is treated as a history entry, whatever its name.
				if (!attribute.Right.TryConvertToDouble(out value))
					continue;
				switch (attribute.Left)
				{
					case "Max":
						_maxValue = value;
						break;
					case "Total":
						_totalValue = value;
						break;
					default:
						_lastValues.Add(value);
						break;
				}
			}
			// Makes stored data consistent: Max=5, Total=8 and history 3 and 7 give a maximum of 7
			// and a total of 10.
			if (_lastValues.Any(c => c > _maxValue))
				_maxValue = _lastValues.Max();

			double sum = _lastValues.Sum();
			if (sum > _totalValue)
				_totalValue = sum;
		}

		protected abstract double? CurrentValue { get; }

		/// <summary>
		/// The current value is added to the stored total only when Total is written, so saving
		/// twice in one session does not count it twice.
		/// </summary>
		public override void saveValues(ManagedTreeItem item)
		{
			base.saveValues(item);
			double? current = CurrentValue;
			if (current != null)
			{
				if (_maxValue < current.Value)
					_maxValue = current.Value;
			}
			IEnumerable<double> values = current != null ? _lastValues.Prepend(current.Value) : _lastValues;

			// The current value is written under key "0" and older entries follow in order; only
			// 100 entries are written, so the oldest one drops off once the history is full.
			values = values.Take(100);
			int c = 0;
			foreach (double value in values)
			{
				item.setValue(string.Format("{0}", c), value);
				c++;
			}

			item.setValue("Max", _maxValue);
			item.setValue("Total", _totalValue + (current != null ? current.Value : 0.0));
		}
	}
}
