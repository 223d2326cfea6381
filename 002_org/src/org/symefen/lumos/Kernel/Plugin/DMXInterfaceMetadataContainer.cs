/*
 * Wraps the metadata of a DMX interface together with runtime state (availability, heartbeat
 * counters and usage per port) and raises a change event for each property. Equality and hashing
 * go to the wrapped metadata, so two containers over equal metadata compare equal. The events and
 * the port usage are not serialized, so a deserialized copy starts with no subscribers and no
 * usage.
 */
using System;
using System.Collections.Generic;
using DMXLIB;
using LumosLIB.Kernel.Log;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Plugin
{
	[Serializable]
	public class DMXInterfaceMetadataContainer
	{
		[NonSerialized] private static readonly ILumosLog log = LumosLogger.getInstance(typeof (DMXInterfaceMetadataContainer));

		public readonly DMXInterfaceMetadata Metadata;

		public DMXInterfaceMetadataContainer(DMXInterfaceMetadata m)
		{
			// Null is rejected because Equals and GetHashCode dereference Metadata.
			if (m == null) throw new ArgumentNullException("m");
			Metadata = m;
		}

		[NonSerialized] private IReadOnlyDictionary<int, ulong> _usage;
		private bool available = false;
		private long? heartbeatsRecieved;
		private int? heartbeatRestarts;

		public bool UnusableInterface { get; set; }

		public bool Available
		{
			get { return available; }
			set
			{
				// The event fires only on a real change. Handler exceptions are logged and
				// swallowed, so the new value stays set and the caller never sees the failure.
				if (available == value)
					return;
				available = value;
				try
				{
					AvailableChanged?.Invoke(this, EventArgs.Empty);
				}
				catch (Exception e)
				{
					log.Error(string.Empty, e);
				}
			}
		}

		[field: NonSerialized] public event EventHandler AvailableChanged;

		public IReadOnlyDictionary<int, ulong> PortUsage
		{
			get { return _usage; }
			set { _usage = value; }
		}

		public long? HeartbeatsRecieved
		{
			get { return heartbeatsRecieved; }
			set
			{
				// Comparing nullables means null to null raises nothing, while null to 0 does
				// raise the event.
				if (heartbeatsRecieved == value)
					return;
				heartbeatsRecieved = value;
				try
				{
					HeartbeatsReceivedChanged?.Invoke(this, EventArgs.Empty);
				}
				catch (Exception e)
				{
					log.Error(string.Empty, e);
				}
			}
		}

		[field: NonSerialized] public event EventHandler HeartbeatsReceivedChanged;

		public int? HeartbeatRestarts
		{
			get { return heartbeatRestarts; }
			set
			{
				if (heartbeatRestarts == value)
					return;
				heartbeatRestarts = value;
				try
				{
					HeartbeatsRestartsChanged?.Invoke(this, EventArgs.Empty);
				}
				catch (Exception e)
				{
					log.Error(string.Empty, e);
				}
			}
		}

		[field: NonSerialized] public event EventHandler HeartbeatsRestartsChanged;


		public override bool Equals(object obj)
		{
			if (obj is DMXInterfaceMetadataContainer)
			{
				DMXInterfaceMetadataContainer o = (DMXInterfaceMetadataContainer)obj;
				return o.Metadata.Equals(Metadata);
			}
			// A bare metadata object also counts as equal, so a container can be matched against
			// the metadata it wraps.
			if (obj is DMXInterfaceMetadata)
			{
				DMXInterfaceMetadata o = (DMXInterfaceMetadata)obj;
				return o.Equals(Metadata);
			}

			return false;
		}

		public override int GetHashCode()
		{
			return Metadata.GetHashCode();
		}
	}
}
