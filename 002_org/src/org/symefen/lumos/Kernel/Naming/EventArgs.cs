/*
 * Event argument types that report a changed property, with subclasses adding collection change
 * positions, a parameter name or an item id, plus a generic wrapper carrying one value. All are
 * marked Serializable and set their readonly fields once in a constructor.
 */
using System;
using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Naming
{
	[Serializable]
	public class PropertyChangedEventArgs
	{
		public readonly string PropertyName;
		public readonly object NewValue;

		public PropertyChangedEventArgs(string propertyName, object newValue)
		{
			PropertyName = propertyName;
			NewValue = newValue;
		}
	}

	/// <summary>
	/// Describes a change to a collection property; NewValue is always null here, and the three
	/// arrays are parallel, one entry per changed element.
	/// </summary>
	[Serializable]
	public class CollectionPropertyChangedEventArgs : PropertyChangedEventArgs
	{
		public readonly string[] CollectionIDs;

		public readonly int[] CollectionIndexes;

		public readonly int?[] CollectionSourceIndexes;

		public readonly EListChangeType Type;

		public CollectionPropertyChangedEventArgs(string propertyName, EListChangeType type, string[] collectionIDs,
			int[] collectionIndexes, int?[] collectionSourceIndexes) : base(propertyName, null)
		{
			CollectionIDs = collectionIDs;
			CollectionIndexes = collectionIndexes;
			CollectionSourceIndexes = collectionSourceIndexes;
			Type = type;

			// Fields are assigned before validation, but a failed check throws, so no half-built
			// instance escapes.
			if (CollectionIDs == null)
				throw new ArgumentNullException("collectionIDs", "CollectionIDs can't be null!");

			if (CollectionIndexes == null)
				throw new ArgumentNullException("collectionIndexes", "CollectionIndexes can't be null!");

			if (CollectionSourceIndexes == null)
				throw new ArgumentNullException("collectionSourceIndexes", "CollectionSourceIndexes can't be null!");

			// Example: a change touching two elements needs two IDs, two indexes and two source
			// indexes; any mismatch throws.
			if (CollectionIDs.Length != CollectionIndexes.Length)
				throw new ArgumentException("CollectionIndexes and CollectionIDs must have equal length!");

			if (CollectionIDs.Length != CollectionSourceIndexes.Length)
				throw new ArgumentException("CollectionSourceIndexes and CollectionIDs must have equal length!");
		}
	}

	[Serializable]
	public class ParameterChangedEventArgs : PropertyChangedEventArgs
	{
		public readonly string ParameterName;

		/// <summary>
		/// When the parameter is flagged NoCache, the value is left out and NewValue is null.
		/// </summary>
		public ParameterChangedEventArgs(string propertyName, GenericParameter parameter, object newValue) : base(
			propertyName, parameter.NoCache ? null : newValue)
		{
			ParameterName = parameter.Name;
		}

		/// <summary>
		/// Takes the parameter by name and always keeps the value, with no NoCache check.
		/// </summary>
		public ParameterChangedEventArgs(string propertyName, string parameterName, object newValue) : base(
			propertyName, newValue)
		{
			ParameterName = parameterName;
		}
	}

	[Serializable]
	public class ItemParameterChangedEventArgs : ParameterChangedEventArgs
	{
		public readonly string ItemID;

		public ItemParameterChangedEventArgs(string propertyName, string itemId, GenericParameter parameter,
			object newValue) : base(propertyName, parameter, newValue)
		{
			ItemID = itemId;
		}

		public ItemParameterChangedEventArgs(string propertyName, string itemId, string parameterName,
			object newValue) : base(propertyName, parameterName, newValue)
		{
			ItemID = itemId;
		}
	}


	/// <summary>
	/// Wraps a single value in a standard EventArgs so it can be used with the usual event handler
	/// types.
	/// </summary>
	[Serializable]
	public class EventArgs<T> : EventArgs
	{
		public readonly T Value;

		public EventArgs(T value)
		{
			Value = value;
		}
	}
}
