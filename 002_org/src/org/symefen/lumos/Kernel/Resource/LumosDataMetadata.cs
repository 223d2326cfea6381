using System;
using System.Drawing;

namespace org.symefen.lumos.Kernel.Resource {
    /// <summary>
    /// metadata about a data resource (picture, icon, sound, ...) as listed by the resource manager
    /// </summary>
    [Serializable]
    public class LumosDataMetadata {

        public LumosDataMetadata(string name) : this(name, null, null) {
        }

        public LumosDataMetadata(string name, DateTime? changeDate, long? fileSize) {
            Name = name;
            ChangeDate = changeDate;
            FileSize = fileSize;
        }

        /// <summary>
        /// name of the resource, relative to its folder
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// optional date of the last change of the resource
        /// </summary>
        public DateTime? ChangeDate { get; private set; }
        /// <summary>
        /// optional value of the file size
        /// </summary>
        public long? FileSize { get; private set; }
        /// <summary>
        /// true if the file lies in the user's profile folder rather than in the program folder
        /// </summary>
        public bool IsUserProfileFile { get; set; }
        /// <summary>
        /// size of the image, if the resource is an image and its size is known
        /// </summary>
        public Size? ImageSize { get; set; }

        /// <inheritdoc />
        public override string ToString() {
            return "LDM: " + Name;
        }
    }
}
