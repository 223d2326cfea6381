/*
 * Stores typed settings as text in resource trees picked per scope, keeps a registry of declared
 * settings with their type and default, and raises change events. Reads go from getSetting or
 * getUnregisteredSetting through the private typed getters to readSetting, which finds a child of
 * the resource's ManagedData by path and takes its "Value". Writes go through _setSetting, which
 * writes and notifies only when the stored text differs. Registration must come before
 * getSettingType and initializeProjectSettings, because it fills the type and default maps and
 * seeds the store when nothing is stored yet. Subclasses supply the resource for each scope
 * through getLumosResource.
 */
using System;
using System.Linq;
using org.symefen.lumos.Kernel.Run;
using org.symefen.lumos.Kernel.Naming;
using System.Collections.Generic;
using LumosLIB.Tools;
using I18n = LumosLIB.Tools.I18n;

namespace org.symefen.lumos.Kernel.Settings
{
	/// <summary>
	/// Constants of the SettingsManager
	/// </summary>
	public static class SettingsConst
	{

		/// <summary>
		/// The three answers offered in Yes/No/Ask choices; PYesNoAsk_E and PYesNo_E are built from
		/// these constants.
		/// </summary>
		[I18n.T("Ask")]
		public const string ANSWER_ASK = "Ask";

		[I18n.T("No")]
		public const string ANSWER_NO = "No";

		[I18n.T("Yes")]
		public const string ANSWER_YES = "Yes";

		/// <summary>
		/// The three window-manager defaults use the same text as ANSWER_ASK, so they match an
		/// entry of PYesNoAsk_E.
		/// </summary>
		public static readonly string WINDOW_MANAGER_LOAD_LAST_LAYOUT = "Ask";

		public static readonly string WINDOW_MANAGER_SAVE_PROJECT = "Ask";

		public static readonly string WINDOW_MANAGER_SHUTDOWN_SERVER = "Ask";

		public static readonly string CONNECTION_MANAGER_SESSION_HANDLING = I18n.DummyT._("Suspend");

		/// <summary>
		/// Built from the same text as the middle entry of PAutoGenerateGroup_E.
		/// </summary>
		public static readonly string DEVICE_MANAGER_AUTOGENERATE_GROUP = I18n.DummyT._("> 1 Device");

		/// <summary>
		/// Built from the same text as the first entry of PShowFilter_E.
		/// </summary>
		public static readonly string SHOW_CUE_STORE_FILTER = I18n.DummyT._("Show Filter, Hide on Control pressed");

		public static readonly bool PROJECT_ASK_ALL_ON_CLOSE_DEFAULT = true;

		public static readonly int CONNECTION_PING_TIMEOUT_DEFAULT = 1000;

		public static readonly string[] PShowHide_E = new[] { I18n.DummyT._("Show"), I18n.DummyT._("Hide") };

		public static readonly string[] PYesNoAsk_E = new[] { ANSWER_YES, ANSWER_NO, ANSWER_ASK};

		public static readonly string[] PYesNo_E = new[] { ANSWER_YES, ANSWER_NO };

		public static readonly string[] PCloseSuspendAsk_E = new[] { I18n.DummyT._("Close"), I18n.DummyT._("Suspend"), ANSWER_ASK };

		public static readonly string[] PSaveLast_E = new[] { I18n.DummyT._("Don't save"), I18n.DummyT._("Save last saved"), I18n.DummyT._("Save when shutdown") };

		/// <summary>
		/// Default answers for settings whose default is true or false, given as ANSWER_YES and
		/// ANSWER_NO.
		/// </summary>
		public static string _BOOL_TRUE_DEFAULT = ANSWER_YES;

		public static string _BOOL_FALSE_DEFAULT = ANSWER_NO;

		public static readonly string[] PShowFilter_E = new string[] { I18n.DummyT._("Show Filter, Hide on Control pressed"), I18n.DummyT._("Hide Filter, Show on Control pressed") };

		public static readonly string[] PAutoGenerateGroup_E = new[] { I18n.DummyT._("Choose"), I18n.DummyT._("> 1 Device"), I18n.DummyT._("Always") };
	}

	/// <summary>
	/// Abstract implementation of the <see cref="ISettingsManager"/>, with type/axist checks and events
	/// </summary>
	public abstract class AbstractSettingsManager : AbstractManagerAndService, ISettingsManager
	{

		/// <summary>
		/// Raised through OnSettingChanged after each write that actually changed a stored value,
		/// including defaults seeded at registration.
		/// </summary>
		public event SettingEvent SettingChanged;

		/// <summary>
		/// getEnumValues asks these handlers in turn, and the first non-null array becomes the
		/// result.
		/// </summary>
		public event Func<string, object[]> SettingEnumValuesResolve;

		/// <summary>
		/// Registered value type per setting path, set once per path by
		/// _registerSettingTypeAndDefault and read by getSettingType; guarded by locking the
		/// dictionary itself.
		/// </summary>
		private readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		/// <summary>
		/// Every registered SettingsMetadata in registration order; RegisteredSettings hands out
		/// copies of it taken under lock.
		/// </summary>
		private readonly List<SettingsMetadata> registeredSettings = new List<SettingsMetadata>();

		/// <summary>
		/// Default text per registered path, used by initializeProjectSettings to fill missing
		/// project-only settings.
		/// </summary>
		private readonly Dictionary<string, string> _projectSettingsDefaults = new Dictionary<string, string>();

		public abstract IEnumerable<string> RegisteredDefaultConfigurations { get; }

		#region Abstract implementations

		/// <summary>
		/// Returns the lumos resource from which the settings should be read.
		/// From this ressource the actual setting value is read with readSetting() and readSettings().
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		protected abstract Resource.LumosResource getLumosResource(ESettingsType type);

		#endregion Abstract implementations

		#region Private Methods

		/// <summary>
		/// Returns null when the scope has no resource or the path has no stored value; callers
		/// treat null as not set.
		/// </summary>
		private string _getSetting(ESettingsType type, string path)
		{
			Resource.LumosResource resource = getLumosResource(type);
			if (resource != null)
				return readSetting(resource, path);
			return null;
		}

		/// <summary>
		/// Same as _getSetting but for list settings. An existing item with no list nodes yields an
		/// empty array, not null.
		/// </summary>
		private string[] _getSettings(ESettingsType type, string path)
		{
			Resource.LumosResource resource = getLumosResource(type);
			if (resource != null)
				return readSettings(resource, path);

			return null;
		}

		private string _getSettingString(ESettingsType type, string path)
		{
			return _getSetting(type, path);
		}

		/// <summary>
		/// Text that cannot be parsed counts as missing. For example, a stored "abc" makes this
		/// return null, and the public getters then fall back to their default.
		/// </summary>
		private int? _getSettingInt(ESettingsType type, string path)
		{
			string value = _getSetting(type, path);
			if (value != null)
			{
				int intvalue;
				if (value.TryString2Int(out intvalue))
					return intvalue;
			}

			return null;
		}

		private double? _getSettingDouble(ESettingsType type, string path)
		{
			string value = _getSetting(type, path);
			if (value != null)
			{
				double doublevalue;
				if (value.TryString2Double(out doublevalue))
					return doublevalue;
			}

			return null;
		}

		private bool? _getSettingBool(ESettingsType type, string path)
		{
			string value = _getSetting(type, path);
			if (value != null)
			{
				bool boolvalue;
				if (value.TryString2Bool(out boolvalue))
					return boolvalue;
			}

			return null;
		}

		/// <summary>
		/// Dispatches on T to one typed getter. For int and int? the result is boxed and unboxed,
		/// so a stored "5" gives 5 either way. When the value is missing and throwOnNotFound is
		/// false, int yields 0 and int? yields null. Any other T, for example long, throws
		/// ArgumentException even when a value is stored.
		/// </summary>
		private T _getSetting<T>(ESettingsType type, string path, bool throwOnNotFound)
		{
			if (typeof(T) == typeof(string))
			{
				string result = _getSettingString(type, path);
				if (result == null)
				{
					if (throwOnNotFound)
						throw new Exceptions.NotExistingException(path, type + ": " + path);

					return default(T);
				}

				return (T)(Object)result;
			}

			if (typeof(T) == typeof(int) || typeof(T) == typeof(int?))
			{
				int? result = _getSettingInt(type, path);
				if (result == null)
				{
					if (throwOnNotFound)
						throw new Exceptions.NotExistingException(path, type + ": " + path);

					return default(T);
				}

				return (T)(Object)result;
			}

			if (typeof(T) == typeof(double) || typeof(T) == typeof(double?))
			{
				double? result = _getSettingDouble(type, path);
				if (result == null)
				{
					if (throwOnNotFound)
						throw new Exceptions.NotExistingException(path, type + ": " + path);

					return default(T);
				}

				return (T)(Object)result;
			}

			if (typeof(T) == typeof(bool) || typeof(T) == typeof(bool?))
			{
				bool? result = _getSettingBool(type, path);
				if (result == null)
				{
					if (throwOnNotFound)
						throw new Exceptions.NotExistingException(path, type + ": " + path);

					return default(T);
				}

				return (T)(Object)result;
			}

			throw new ArgumentException("Invalid Type Argument: " + typeof(T).Name);
		}

		/// <summary>
		/// The typed setters convert the value to text and raise SettingChanged with the original
		/// typed value, but only when _setSetting reports a real change.
		/// </summary>
		private bool _setSettingString(ESettingsType type, string path, string value, bool registered)
		{
			if (_setSetting(type, path, value))
			{
				OnSettingChanged(new SettingChangedEventArgs(type, path, value, registered));
				return true;
			}
			return false;
		}

		private bool _setSettingInt(ESettingsType type, string path, int value, bool registered)
		{
			if (_setSetting(type, path, value.ToString()))
			{
				OnSettingChanged(new SettingChangedEventArgs(type, path, value, registered));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Doubles are written with the invariant culture, so 0.5 is stored as "0.5" whatever the
		/// machine locale.
		/// </summary>
		private bool _setSettingDouble(ESettingsType type, string path, double value, bool registered)
		{
			if (_setSetting(type, path, value.ToString(System.Globalization.CultureInfo.InvariantCulture)))
			{
				OnSettingChanged(new SettingChangedEventArgs(type, path, value, registered));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Stored as "True" or "False" by bool.ToString.
		/// </summary>
		private bool _setSettingBool(ESettingsType type, string path, bool value, bool registered)
		{
			if (_setSetting(type, path, value.ToString()))
			{
				OnSettingChanged(new SettingChangedEventArgs(type, path, value, registered));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Writes a list only when its content differs from the stored one. The event carries
		/// IsRegistered false, since there is no registered list setter.
		/// </summary>
		private bool _setSettings(ESettingsType type, string path, string[] values)
		{
			Resource.LumosResource resource = getLumosResource(type);
			if (resource != null)
			{

				string[] currValues = readSettings(resource, path);

				if (!currValues.EqualsContent(values))
					if (writeSettings(resource, path, values))
					{
						OnSettingChanged(new SettingChangedEventArgs(type, path, values, false));
						return true;
					}

			}
			return false;
		}

		/// <summary>
		/// Compares the stored text with the new text first. An equal value returns false and no
		/// event follows; for example, setting "Yes" over "Yes" does nothing. A missing resource
		/// also returns false.
		/// </summary>
		private bool _setSetting(ESettingsType type, string path, string value)
		{
			Resource.LumosResource resource = getLumosResource(type);
			if (resource != null)
			{
				string currValue = readSetting(resource, path);

				if (!object.Equals(currValue, value))
				{
					return writeSetting(resource, path, value);
				}
			}
			return false;
		}

		#region Read / Write

		/// <summary>
		/// Each setting is a child of ManagedData named by its full path, with its text in the
		/// "Value" entry.
		/// </summary>
		private string readSetting(Resource.LumosResource resource, string name)
		{
			if (resource.ManagedData != null)
			{
				Resource.ManagedTreeItem item = resource.ManagedData.GetChild(name);
				if (item != null)
					return item.getValue<string>("Value");
			}
			return null;
		}

		/// <summary>
		/// List items are children named "ListValueNode"; nodes without a string "Value" are
		/// skipped.
		/// </summary>
		private string[] readSettings(Resource.LumosResource resource, string name)
		{
			if (resource.ManagedData != null)
			{
				Resource.ManagedTreeItem item = resource.ManagedData.GetChild(name);
				if (item != null)
				{
					List<string> rval = new List<string>();
					foreach (Resource.ManagedTreeItem i in item.GetChildren("ListValueNode"))
						if (i.hasValue<string>("Value"))
							rval.Add(i.getValue<string>("Value"));
					return rval.ToArray();
				}
			}
			return null;
		}


		/// <summary>
		/// Creates the child on the first write, so a later readSetting finds it.
		/// </summary>
		private bool writeSetting(Resource.LumosResource resource, string name, string value)
		{
			if (resource.ManagedData != null)
			{
				Resource.ManagedTreeItem item = resource.ManagedData.GetChild(name);
				if (item == null)
				{
					item = new Resource.ManagedTreeItem(name);
					resource.ManagedData.AddChild(item);
				}

				item.setValue("Value", value);

				return true;
			}
			return false;
		}

		private bool writeSettings(Resource.LumosResource resource, string name, string[] values)
		{
			if (resource.ManagedData != null)
			{
				Resource.ManagedTreeItem item = resource.ManagedData.GetChild(name);
				if (item == null)
				{
					item = new Resource.ManagedTreeItem(name);
					resource.ManagedData.AddChild(item);
				}
				// Old list nodes are removed first, so the stored list is replaced rather than
				// appended. An empty array leaves an item with no nodes.
				item.RemoveAllChildren();

				foreach (string s in values)
				{
					Resource.ManagedTreeItem ci = new Resource.ManagedTreeItem("ListValueNode");
					ci.setValue("Value", s);

					item.AddChild(ci);
				}
				return true;
			}
			return false;
		}

		#endregion Read / Write

		#region Unregistered Settings

		/// <inheritdoc />
		/// <returns>
		/// Das gesetzte Setting oder falls es nicht registriert / gesetzt wurde die defaultValue
		/// </returns>
		public virtual string getUnregisteredSetting(ESettingsType type, string path, string defaultValue)
		{
			// Unregistered getters look neither at the registry nor at a registered type. A
			// missing value, or for numbers and bools an unparsable one, returns defaultValue.
			return _getSettingString(type, path) ?? defaultValue;
		}

		/// <inheritdoc cref="ISettingsManager.getUnregisteredSetting(ESettingsType,string,int)" />
		/// <returns>
		/// Das gesetzte Setting oder falls es nicht registriert / gesetzt wurde die defaultValue
		/// </returns>
		public virtual int getUnregisteredSetting(ESettingsType type, string path, int defaultValue)
		{
			return _getSettingInt(type, path) ?? defaultValue;
		}

		/// <inheritdoc cref="ISettingsManager.getUnregisteredSetting(ESettingsType,string,double)" />
		/// <returns>
		/// Das gesetzte Setting oder falls es nicht registriert / gesetzt wurde die defaultValue
		/// </returns>
		public virtual double getUnregisteredSetting(ESettingsType type, string path, double defaultValue)
		{
			return _getSettingDouble(type, path) ?? defaultValue;
		}

		/// <inheritdoc />
		/// <returns>
		/// Das gesetzte Setting oder falls es nicht registriert / gesetzt wurde die defaultValue
		/// </returns>
		public virtual bool getUnregisteredSetting(ESettingsType type, string path, bool defaultValue)
		{
			return _getSettingBool(type, path) ?? defaultValue;
		}

		public virtual string[] getUnregisteredSetting(ESettingsType type, string path, string[] defaultValues)
		{
			return _getSettings(type, path) ?? defaultValues;
		}

		/// <inheritdoc />
		/// <returns>
		/// Das Setting, falls es erfolgreich gesetzt wurde
		/// </returns>
		public virtual bool setUnregisteredSetting(ESettingsType type, string path, string value)
		{
			// Unregistered setters mark the change event with IsRegistered false.
			return _setSettingString(type, path, value, false);
		}

		/// <inheritdoc />
		/// <returns>
		/// Das Setting, falls es erfolgreich gesetzt wurde
		/// </returns>
		public virtual bool setUnregisteredSetting(ESettingsType type, string path, int value)
		{
			return _setSettingInt(type, path, value, false);
		}

		/// <inheritdoc />
		/// <returns>
		/// Das Setting, falls es erfolgreich gesetzt wurde
		/// </returns>
		public virtual bool setUnregisteredSetting(ESettingsType type, string path, double value)
		{
			return _setSettingDouble(type, path, value, false);
		}

		/// <inheritdoc />
		/// <returns>
		/// Das Setting, falls es erfolgreich gesetzt wurde
		/// </returns>
		public virtual bool setUnregisteredSetting(ESettingsType type, string path, bool value)
		{
			return _setSettingBool(type, path, value, false);
		}

		public virtual bool setUnregisteredSetting(ESettingsType type, string path, string[] values)
		{
			return _setSettings(type, path, values);
		}

		#endregion Unregistered Settings

		#region Core Settings

		/// <inheritdoc />
		/// <returns>
		/// Das Setting oder falls es nicht registriert wurde, der defaultValue und falls throwOnNotFound true ist eine Exception
		/// </returns>
		public virtual T getSetting<T>(ESettingsType type, string path, bool throwOnNotFound = true)
		{
			// PROJECT_APPLICATION reads the project value first and falls back to the application
			// value on any exception from that read, such as a missing project value. Only the
			// fallback read honours throwOnNotFound.
			if (type == ESettingsType.PROJECT_APPLICATION)
			{
				try
				{
					return _getSetting<T>(ESettingsType.PROJECT, path, true);
				}
				catch
				{
					return _getSetting<T>(ESettingsType.APPLICATION, path, throwOnNotFound);
				}
			}
			else
			{
				return _getSetting<T>(type, path, throwOnNotFound);
			}
		}

		public virtual bool setSetting(ESettingsType type, string path, string value)
		{
			// Registered setters check neither that the path is registered nor that the value
			// matches its registered type; they only mark the event with IsRegistered true.
			return _setSettingString(type, path, value, true);
		}

		public virtual bool setSetting(ESettingsType type, string path, int value)
		{
			return _setSettingInt(type, path, value, true);
		}

		public virtual bool setSetting(ESettingsType type, string path, double value)
		{
			return _setSettingDouble(type, path, value, true);
		}

		public virtual bool setSetting(ESettingsType type, string path, bool value)
		{
			return _setSettingBool(type, path, value, true);
		}

		#endregion Core Settings

		#region Register Settings

		/// <inheritdoc />
		public virtual void registerSetting(SettingsMetadata meta, object defaultValue)
		{
			throw new NotImplementedException();
		}


		/// <inheritdoc />
		public virtual void registerSetting(SettingsMetadata meta, bool defaultValue)
		{
			// Each typed overload stores its default as text, in the same form the matching setter
			// writes, together with the CLR type reported by getSettingType.
			if (meta == null)
				throw new ArgumentNullException("meta");

			_registerSetting(meta, defaultValue.ToString(), typeof(bool));
		}

		/// <inheritdoc />
		public virtual void registerSetting(SettingsMetadata meta, int defaultValue)
		{
			if (meta == null)
				throw new ArgumentNullException("meta");

			_registerSetting(meta, defaultValue.ToString(), typeof(int));
		}

		/// <inheritdoc />
		public virtual void registerSetting(SettingsMetadata meta, double defaultValue)
		{
			if (meta == null)
				throw new ArgumentNullException("meta");

			// Invariant culture keeps the default text in the same form _setSettingDouble writes.
			_registerSetting(meta, defaultValue.ToString(System.Globalization.CultureInfo.InvariantCulture), typeof(double));
		}

		/// <inheritdoc />
		public virtual void registerSetting(SettingsMetadata meta, string defaultValue)
		{
			if (meta == null)
				throw new ArgumentNullException("meta");

			_registerSetting(meta, defaultValue, typeof(string));
		}


		#endregion Register Settings
		public virtual bool isRegisteredSetting(string path)
		{
			// Linear scan over a snapshot of RegisteredSettings, comparing paths.
			return RegisteredSettings.Any(c => object.Equals(c.Path, path));
		}

		public virtual Type getSettingType(string path)
		{
			return _getSettingType(path);
		}

		public virtual object[] getEnumValues(string path)
		{
			// Copied to a local so the list checked for null is the same list that gets iterated.
			var evalueresolve = SettingEnumValuesResolve;
			if (evalueresolve != null)
			{
				foreach (Func<string, object[]> evdel in evalueresolve.GetInvocationList())
				{
					var ev = evdel(path);
					if (ev != null)
						return ev;
				}
			}

			return null;
		}

		public string getUserSetting(string sessionName, string path, string defaultValue)
		{
			throw new NotImplementedException();
		}

		public int getUserSetting(string sessionName, string path, int defaultValue)
		{
			throw new NotImplementedException();
		}

		public bool getUserSetting(string sessionName, string path, bool defaultValue)
		{
			throw new NotImplementedException();
		}

		public bool setUserSetting(string sessionName, string path, string value)
		{
			throw new NotImplementedException();
		}

		public bool setUserSetting(string sessionName, string path, int value)
		{
			throw new NotImplementedException();
		}

		public bool setUserSetting(string sessionName, string path, bool value)
		{
			throw new NotImplementedException();
		}

		#endregion Private Methods

		#region Type

		/// <summary>
		/// Throws NotRegisteredException for a path that was never registered, rather than
		/// returning null.
		/// </summary>
		private Type _getSettingType(string path)
		{
			lock (_types)
			{
				if (_types.ContainsKey(path))
					return _types[path];
			}

			throw new Exceptions.NotRegisteredException(String.Format("No type for setting with path {0} registered!", path));
		}

		#endregion Type

		#region Register

		public virtual IEnumerable<SettingsMetadata> RegisteredSettings
		{
			get
			{
				lock (registeredSettings)
				{
					// Returns a read-only copy taken under the lock, so later registrations leave
					// an already returned sequence unchanged.
					return registeredSettings.ToList().AsReadOnly();
				}
			}
		}

		/// <summary>
		/// Registering the same path a second time throws AlreadyRegisteredException from the first
		/// dictionary that already holds it.
		/// </summary>
		private void _registerSettingTypeAndDefault(string path, Type type, string defaultValue)
		{
			lock (_types)
			{
				if (_types.ContainsKey(path))
					throw new Exceptions.AlreadyRegisteredException("A Type for the same Path is already registered: " + path);

				_types[path] = type;
			}
			lock (_projectSettingsDefaults)
			{
				if (_projectSettingsDefaults.ContainsKey(path))
					throw new Exceptions.AlreadyRegisteredException("A DefaultValue for the same Path is already registered: " + path);
				_projectSettingsDefaults[path] = defaultValue;
			}
		}

		/// <summary>
		/// Duplicate detection uses List.Contains and so depends on SettingsMetadata equality. The
		/// type and default are recorded while registeredSettings is still locked, so locks are
		/// taken in the order registeredSettings, _types, _projectSettingsDefaults.
		/// </summary>
		private void _registerSetting(SettingsMetadata meta, Type type, string defaultValue)
		{
			lock (registeredSettings)
			{
				if (registeredSettings.Contains(meta))
					throw new Exceptions.AlreadyRegisteredException("A SettingsMetadata with same Path is already registered: " + meta.Path);

				registeredSettings.Add(meta);

				_registerSettingTypeAndDefault(meta.Path, type, defaultValue);
			}
		}

		/// <summary>
		/// Takes the same arguments as the overload above in a different order, and also seeds the
		/// store.
		/// </summary>
		private void _registerSetting(SettingsMetadata meta, string defaultValue, Type type)
		{
			log.Debug("Registered Setting {0} of Type {1} with DefaultValue {2}", meta, type, defaultValue);
			_registerSetting(meta, type, defaultValue);

			// Writes the default only where nothing is stored yet, so a value saved earlier
			// survives registration. BOTH settings are seeded only in the application store; their
			// project copy comes from initializeProjectSettings. Seeding raises SettingChanged
			// with the default as a string, even for int, double or bool settings.
			switch (meta.SettingsType)
			{
				case ESettingsRegisterType.APPLICATION:
				case ESettingsRegisterType.BOTH:
					if (this._getSetting(ESettingsType.APPLICATION, meta.Path) == null)
						this._setSettingString(ESettingsType.APPLICATION, meta.Path, defaultValue, true);
					break;
				case ESettingsRegisterType.PROJECT:
					if (this._getSetting(ESettingsType.PROJECT, meta.Path) == null)
						this._setSettingString(ESettingsType.PROJECT, meta.Path, defaultValue, true);
					break;
			}
		}

		#endregion Register
		/// <inheritdoc />
		public virtual void initializeProjectSettings()
		{

			// For BOTH settings, the project value is overwritten with the current application
			// value. getSetting runs here with its default throwOnNotFound, so a missing
			// application value throws NotExistingException.
			foreach (var meta in RegisteredSettings.Where(c => c.SettingsType == ESettingsRegisterType.BOTH))
			{
				setSetting(ESettingsType.PROJECT, meta.Path, this.getSetting<string>(ESettingsType.APPLICATION, meta.Path));
			}

			// Project-only settings are filled only when missing, using the registered default, or
			// an empty string if no default was recorded.
			foreach (var meta in RegisteredSettings.Where(c => c.SettingsType == ESettingsRegisterType.PROJECT))
			{
				string val = this.getSetting<string>(ESettingsType.PROJECT, meta.Path, false);
				if (val == null)
				{
					lock (_projectSettingsDefaults)
					{
						this.setSetting(ESettingsType.PROJECT, meta.Path, _projectSettingsDefaults.TryGetWithDefault(meta.Path, string.Empty));
					}
				}
			}
		}
		#region Events

		protected virtual void OnSettingChanged(SettingChangedEventArgs args)
		{
			var evt = SettingChanged;
			if (evt != null)
			{
				// Each handler is called on its own and its exceptions are logged as warnings. One
				// failing handler therefore stops neither the others nor the setter that raised
				// the event.
				foreach (SettingEvent del in evt.GetInvocationList())
				{
					try
					{
						del(this, args);
					}
					catch (Exception e)
					{
						log.Warn("Exception in SettingsEvent: {0}", e, e.Message);
					}
				}
			}
		}

		#endregion Events
	}

	/// <summary>
	/// EventArgs for SettingsEvents
	/// </summary>
	public class SettingChangedEventArgs : PropertyChangedEventArgs
	{
		/// <summary>
		/// Scope the change was written to.
		/// </summary>
		public readonly ESettingsType Type;

		/// <summary>
		/// True for setSetting and for registration defaults; false for unregistered setters,
		/// including every list write.
		/// </summary>
		public readonly bool IsRegistered;

		public SettingChangedEventArgs(ESettingsType type, string settingName, object newValue, bool isRegistered)
			: base(settingName, newValue)
		{
			Type = type;
			IsRegistered = isRegistered;
		}

		/// <summary>
		/// The settings path, which the base class stores as the property name.
		/// </summary>
		public string SettingsPath
		{
			get
			{
				return PropertyName;
			}
		}
	}

	/// <summary>
	/// GenericParameter for registered settings
	/// </summary>
	public class SettingsParameter : LumosLIB.Kernel.GenericParameter
	{
		public readonly ESettingsType SettingsType;

		public readonly string Path;

		public SettingsParameter(string name, string path, System.Type type, Object[] enumValues, ESettingsType settingsType)
			: base(name, type, LumosLIB.Kernel.EGenericParameterOptions.NONE, enumValues)
		{
			this.SettingsType = settingsType;
			this.Path = path;
		}

		/// <summary>
		/// Equal when the base comparison holds and both have the same RootCategory; Path and
		/// SettingsType are not compared.
		/// </summary>
		public override bool Equals(Object obj)
		{
			if (base.Equals(obj))
			{
				SettingsParameter o = (SettingsParameter)obj;
				return object.Equals(this.RootCategory, o.RootCategory);
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Adds the RootCategory hash into the base hash, matching the extra check in Equals.
			int hash = base.GetHashCode();
			if (this.RootCategory != null)
				hash += 17 * this.RootCategory.GetHashCode();

			return hash;
		}
	}
}
