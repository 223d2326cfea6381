using System;
using System.Collections.Generic;

namespace org.symefen.lumos.Kernel.Devices {
    /// <summary>
    /// The IDs of the devices patched to a device, in the order they were added.
    /// </summary>
    [Serializable]
    public class DevicePatching {
        private readonly List<string> patches = new List<string>();

        public IEnumerable<string> AllPatches => patches.AsReadOnly();

        public void AddPatch(string id) {
            if (string.IsNullOrEmpty(id)) throw new ArgumentNullException(nameof(id));
            patches.Add(id);
        }
    }
}
