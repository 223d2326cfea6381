/*
 * Describes a selectable source of property values, optionally nested under a parent source, and
 * carries group, property and device identifiers plus a Used flag.
 */
using System;

namespace org.symefen.lumos.Kernel.SceneList
{
	[Serializable]
	public class PropertyValueSource
	{
		public readonly PropertyValueSource Parent;
		public readonly string DisplayText;
		public readonly string ID;
		public readonly EPropertyValueSourceType Type;
		private string _groupId;
		private string _propertyId;
		private string _deviceId;
		private string _devicePropertyId;

		public PropertyValueSource(string id, string displayText, EPropertyValueSourceType type) : this(id, displayText, type, null)
		{
		}

		public PropertyValueSource(string id, string displayText, EPropertyValueSourceType type, PropertyValueSource parent)
		{
			ID = id;
			DisplayText = displayText;
			Type = type;
			Parent = parent;
			Used = false;
		}

		public Boolean Used { get; set; }

		/// <summary>
		/// Each ID setter stores the value and then calls the parent's setter, so assigning on a
		/// leaf writes the same value up the entire Parent chain. For example, child, parent and
		/// grandparent all get the new GroupID. The getters read only their own field.
		/// </summary>
		public string GroupID
		{
			get { return _groupId; }
			set { _groupId = value;
				if (Parent != null) Parent.GroupID = value;}
		}

		public string PropertyID
		{
			get { return _propertyId; }
			set { _propertyId = value; 
				if (Parent != null) Parent.PropertyID = value;}
		}

		public string DeviceID
		{
			get { return _deviceId; }
			set { _deviceId = value; 
				if (Parent != null) Parent.DeviceID = value;}
		}

		public string DevicePropertyID
		{
			get { return _devicePropertyId; }
			set { _devicePropertyId = value;
				if (Parent != null) Parent.DevicePropertyID = value;}
		}

		public override string ToString()
		{
			return DisplayText ?? "Unknown";
		}
	}
}
