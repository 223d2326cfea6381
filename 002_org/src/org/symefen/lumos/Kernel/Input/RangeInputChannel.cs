using System;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Input
{
	/// <summary>
	/// Beschreibt einen Channel, welcher in einem Bereich arbeitet
	/// </summary>
	public class RangeInputChannel : AbstractInputChannel
	{
		/// <summary>
		/// Erzeugt ein neuen konfigurierbaren Input
		/// </summary>
		/// <param name="id">Die Input-ID</param>
		/// <param name="parentLayer">Der Eltern-Layer</param>
		/// <param name="parentChannel">Der Eltern-Channel</param>
		/// <param name="inputMin">Der Minimalwert</param>
		/// <param name="inputMax">Der Maximalwert</param>
		public RangeInputChannel( string id, IInputLayer parentLayer, InputChannelMetadata parentChannel, double inputMin, double inputMax) : base( id, parentLayer, parentChannel ) {
			this.inputMin = inputMin;
			this.inputMax = inputMax;
		}
		
		/// <summary>
		/// Erzeugt ein neuen konfigurierbaren Input
		/// </summary>
		/// <param name="id">Die Input-ID</param>
		/// <param name="parentLayer">Der Eltern-Layer</param>
		/// <param name="inputMin">Der Minimalwert</param>
		/// <param name="inputMax">Der Maximalwert</param>
		public RangeInputChannel( string id, IInputLayer parentLayer, double inputMin, double inputMax) : base( id, parentLayer ) {
		    this.inputMin = inputMin;
            this.inputMax = inputMax;
		}

		protected override EInputChannelType ChannelType
		{
			get
			{
				return EInputChannelType.RANGE;
			}
		}
		
		private readonly Double inputMin;
		private readonly Double inputMax;
		
		/// <summary>
		/// Testet und vorvereitet einen double-Wert und erzeugt einen 
		/// </summary>
		/// <param name="val">Der Wert welcher im Bereich liegen muss</param>
		public void SetValue( double val ) {
			
		    double prepared = val;
			
			//Umrechnen
			if(this.inputMin!=0 || this.inputMax !=1) {
				// Skipped for the default 0..1 range, which passes values through unchanged.
				prepared = LumosTools.RuleOfThree(val, inputMax, inputMin, 1, 0);
			}
			
			// An equal value returns early, so Changed is not raised for repeats.
			if( ChannelValue is double && ((double)ChannelValue) == prepared) {
				return;
			}
			
			ChannelValue = prepared;
		}

		public InputLayerChangedCallback CustomFeedback { get; set; }

        InputLayerChangedCallback _fbCB;
		public override InputLayerChangedCallback FeedbackCB {
			get {
				// Created once and cached, so every read returns the same delegate instance.
				if (_fbCB == null)
				{
					_fbCB = (id, newValue) => {
						
						// newValue must be a boxed double. Any other type throws
						// InvalidCastException.
						var prepared = (double)newValue;
						var val = prepared;
						
						//Umrechnen
						if(this.inputMin!=0 || this.inputMax !=1) {
							// The arguments are in the reverse order of the call in SetValue.
							val = LumosTools.RuleOfThree(val, 1, 0, inputMax, inputMin);
						}
						
						// An unchanged value counts as handled. Otherwise the result is true only
						// when CustomFeedback is set and returns true. The channel keeps the 0..1
						// value, as SetValue does; the device side gets the raw-range value.
						if( ChannelValue is double && ((double)ChannelValue) == prepared) {
							return true;
						} else {
							ChannelValue = prepared;
						    return CustomFeedback != null && CustomFeedback(id, val);
						}
					};
				}
				return _fbCB;
			}
		}
	}
}
