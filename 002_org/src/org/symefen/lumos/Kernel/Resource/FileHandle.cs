using System;
using System.IO;

namespace org.symefen.lumos.Kernel.Resource {
	/// <summary>
	/// A file handle over a file on disk, opened for reading or for writing.
	/// </summary>
	public class FileHandle : IFileHandle {
		private readonly FileStream stream;

		public FileHandle(EResourceType type, LumosResourceMetadata name, string path, EResourceAccess access) {
			Type = type;
			Name = name;
			Access = access;
			Handle = Guid.NewGuid().ToString();
			if (access == EResourceAccess.READ) {
				stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
			} else {
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
			}
		}

		public EResourceType Type { get; private set; }

		public LumosResourceMetadata Name { get; private set; }

		public string Handle { get; private set; }

		public EResourceAccess Access { get; private set; }

		public void Write(byte[] data) {
			stream.Write(data, 0, data.Length);
		}

		/// <summary>
		/// Returns up to length bytes; an empty array at the end of the file.
		/// </summary>
		public byte[] Read(int length) {
			byte[] buffer = new byte[length];
			int read = 0, n;
			while (read < length && (n = stream.Read(buffer, read, length - read)) > 0)
				read += n;
			if (read < length)
				Array.Resize(ref buffer, read);
			return buffer;
		}

		public void Dispose() {
			stream.Dispose();
		}
	}
}
