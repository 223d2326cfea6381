using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using org.symefen.lumos.Kernel.Resource;

namespace org.symefen.lumos.Kernel.Exceptions
{
	/// <summary>A project could not be loaded; IOErrors holds the errors met while reading it.</summary>
	[Serializable]
	public class ProjectLoadException : LumosException
	{
		public IEnumerable<IOError> IOErrors { get; private set; }

		public ProjectLoadException(string message, IEnumerable<IOError> ioErrors) : base(message)
		{
			IOErrors = ioErrors;
		}
		protected ProjectLoadException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
