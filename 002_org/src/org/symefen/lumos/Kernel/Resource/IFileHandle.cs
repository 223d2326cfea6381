/*
 * Disposable resource file handle exposing store type, metadata and access mode, with byte reads
 * and writes.
 */
using System;

namespace org.symefen.lumos.Kernel.Resource {
	public interface IFileHandle : IDisposable {

		EResourceType Type { get; }

		LumosResourceMetadata Name { get; }

		string Handle { get; }

		EResourceAccess Access { get; }

		void Write(byte[] data);

		byte[] Read(int length);
	}
}
