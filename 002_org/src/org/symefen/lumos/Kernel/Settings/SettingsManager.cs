using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Settings
{
	/// <summary>
	/// The kernel's settings manager, found and started by the run manager after the
	/// <see cref="Resource.ResourceManager"/>. The application settings are one managed-tree
	/// resource, loaded when the manager initializes and saved on every change and at shutdown;
	/// the project settings are a resource of their own, held for the open project.
	/// </summary>
	public class SettingsManager : AbstractSettingsManager, IManager
	{
		public static readonly string APPLICATION_SETTINGS_RESOURCE = "Settings.xml";
		public static readonly string PROJECT_SETTINGS_RESOURCE = "ProjectSettings.xml";

		private static readonly object instanceLock = new object();
		private static SettingsManager instance;

		/// <summary>
		/// The manager of the current kernel run; after a shutdown the next call gives a new one.
		/// </summary>
		public static SettingsManager getInstance()
		{
			lock (instanceLock)
				return instance ?? (instance = new SettingsManager());
		}

		private LumosResource applicationSettings;
		private LumosResource projectSettings;

		private SettingsManager()
		{
		}

		private IResourceManager ResourceManager => Resource.ResourceManager.getInstance();

		public ReadOnlyCollection<Type> ManagerDependencies => new ReadOnlyCollection<Type>(new[] { typeof(Resource.ResourceManager) });

		public void initialize() => initializeManager();

		public void shutdown()
		{
			shutdownManager();
			lock (instanceLock)
				if (instance == this) instance = null;
		}

		protected override void initializeManager()
		{
			applicationSettings = loadSettings(EResourceType.APPLICATION, APPLICATION_SETTINGS_RESOURCE);
			projectSettings = new LumosResource(PROJECT_SETTINGS_RESOURCE, new ManagedTreeItem("Settings"));
			base.initializeManager();
		}

		protected override void shutdownManager()
		{
			saveSettings(ESettingsType.APPLICATION);
			base.shutdownManager();
		}

		/// <summary>
		/// No default configuration type is registered in the kernel.
		/// </summary>
		public override IEnumerable<string> RegisteredDefaultConfigurations => Enumerable.Empty<string>();

		protected override LumosResource getLumosResource(ESettingsType type)
		{
			switch (type)
			{
				case ESettingsType.APPLICATION:
					return applicationSettings;
				case ESettingsType.PROJECT:
					return projectSettings;
				default:
					return null;
			}
		}

		protected override void OnSettingChanged(SettingChangedEventArgs args)
		{
			base.OnSettingChanged(args);
			saveSettings(args.Type);
		}

		/// <summary>
		/// A missing or unreadable file gives empty settings; the read errors are logged.
		/// </summary>
		private LumosResource loadSettings(EResourceType type, string name)
		{
			LumosResource res = ResourceManager.loadResource(EResourceAccess.READ, type, new LumosResourceMetadata(name, ELumosResourceType.MANAGED_TREE));
			if (res != null)
				foreach (IOError error in res.Errors)
					log.Warn("Reading {0}: {1}", name, error);
			if (res == null || res.ManagedData == null)
				return new LumosResource(name, new ManagedTreeItem("Settings"));
			return res;
		}

		/// <summary>
		/// Only the application settings are written here; the project settings go with the project.
		/// </summary>
		private void saveSettings(ESettingsType type)
		{
			if (type == ESettingsType.APPLICATION && applicationSettings != null)
				ResourceManager.saveResource(EResourceType.APPLICATION, applicationSettings);
		}
	}
}
