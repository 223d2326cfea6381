using System;

namespace org.symefen.lumos.Kernel.PropertyValue.EffectVisalizationData {
	/// <summary>
	///     This class holds all data, which are needed to visualize an effect
	/// </summary>
	[Serializable]
	public class EffectGraphData {
		/// <summary>
		///     Name of effect
		/// </summary>
		public string Name {
			// Every property is set only by the constructor, so an instance does not change after
			// it is built except through the arrays it shares.
			get; private set;
		}

		/// <summary>
		///     ID of the effect
		/// </summary>
		public string ID {
			get; private set;
		}

		/// <summary>
		///     Cardilantiy, means how often is the effect  instantated in the project
		/// </summary>
		public int Cardinality {
			get; private set;
		}

		/// <summary>
		///     Shows the time if the effect wavs in one period
		/// </summary>
		public double PeriodicTime {
			get; private set;
		}

		/// <summary>
		///     This array holds the info, how the effect has to be visualized
		/// </summary>
		public EffectGraph[] FannedGraphs {
			get; private set;
		}

		/// <summary>
		///     Constructor of EffectVisualisation class
		/// </summary>
		/// <param name="name">Name of the effect</param>
		/// <param name="id">Id of effect</param>
		/// <param name="cardinality">How often the effect is instantated</param>
		/// <param name="periodicTime">Time of one period in ms</param>
		/// <param name="fannedGraphs">Fanning of all masters and/orenabled slaves</param>
		public EffectGraphData(string name, string id, int cardinality, double periodicTime, params EffectGraph[] fannedGraphs) {
			// Values are stored as given, without checks.
			this.Name = name;
			this.ID = id;
			this.Cardinality = cardinality;
			this.PeriodicTime = periodicTime;
			// Keeps the caller's array, so later changes to it show here. With no graphs passed,
			// params gives an empty array.
			this.FannedGraphs = fannedGraphs;
		}
	}

	/// <summary>
	/// Serializable only if everything it holds can be serialized; it holds doubles and a double
	/// array.
	/// </summary>
	[Serializable]
	public class EffectGraph {
		/// <summary>
		///     Holds the actual phase of the visualized effect
		/// </summary>
		public double Phase {
			get; private set;
		}

		/// <summary>
		///     Is the timestamp of the captured effect value in ms
		/// </summary>
		public double Timestamp {
			get; private set;
		}

		/// <summary>
		///     Holds the calculated value of the phase time graph.
		/// </summary>
		public double[,] Graph {
			get; private set;
		}

		/// <summary>
		///     Constructor of a class which holds the graph itself
		/// </summary>
		/// <param name="phase">The current phase</param>
		/// <param name="timestamp">Captured timestamp</param>
		/// <param name="graph">Holds the calculated graph</param>
		public EffectGraph(double phase, double timestamp, double[,] graph) {
			this.Phase = phase;
			this.Timestamp = timestamp;
			// Stores the caller's array as given, so changes made through either reference are
			// seen by both.
			this.Graph = graph;
		}
	}
}
