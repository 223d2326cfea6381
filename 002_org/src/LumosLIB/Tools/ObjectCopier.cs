using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace LumosLIB.Tools
{
	public static class ObjectCopier
	{
		/// <summary>
		/// Perform a deep Copy of the object.
		/// </summary>
		/// <typeparam name="T">The type of object being copied.</typeparam>
		/// <param name="source">The object instance to copy.</param>
		/// <returns>The copied object.</returns>
		public static T Clone<T>(this T source) where T : class
		{
			// Don't serialize a null object, simply return the default for that object
			if (ReferenceEquals(source, null))
				return default(T);

			// Checks only the runtime type of source; a non-serializable object in its fields
			// still makes Serialize throw.
			if (!source.GetType().IsSerializable)
				throw new ArgumentException("The type must be serializable.", "source");

			// Serialize
			IFormatter formatter = new BinaryFormatter();
			using (Stream stream = new MemoryStream())
			{
				formatter.Serialize(stream, source);
				// Rewinds to the start; otherwise Deserialize would read from the end of the
				// written data.
				stream.Seek(0, SeekOrigin.Begin);
				// Deserialize
				return (T)formatter.Deserialize(stream);
			}
		}
	}
}
