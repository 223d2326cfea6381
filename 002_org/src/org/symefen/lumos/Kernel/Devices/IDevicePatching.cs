using System.Collections.Generic;

namespace org.symefen.lumos.Kernel.Devices {

	/// <summary>
	/// The definition of the device patching.
	/// </summary>
	public interface IDevicePatching<TPatch> {

		/// <summary>
		/// Clears all patches of the current device.
		/// </summary>
		void ClearPatches();

		/// <summary>
		/// Adds some new patches to the current device.
		/// </summary>
		/// <param name="patches">The patches to add.</param>
		void AddPatches(IEnumerable<TPatch> patches);

		/// <summary>
		/// Removes a patch by its specified id.
		/// </summary>
		/// <param name="id">The id to remove.</param>
		/// <returns>
		/// <c>True</c> when removing succeeded, otherwise <c>false</c>.
		/// </returns>
		bool RemovePatch(string id);

		/// <summary>
		/// Removes some patches by their specified ids.
		/// </summary>
		/// <param name="ids">The ids to remove.</param>
		/// <returns>
		/// The count of patches removed.
		/// </returns>
		int RemovePatches(IEnumerable<string> ids);

		/// <summary>
		/// Returns a list of all patches of the current device.
		/// </summary>		
		IEnumerable<TPatch> AllPatches { get; }

		/// <summary>
		/// Returns a list of all patches of the current device filtered by the model rule.
		/// </summary>
		IEnumerable<TPatch> FilteredPatches { get; }

	}
}
