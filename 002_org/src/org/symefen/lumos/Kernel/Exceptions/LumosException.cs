/*
 * These are the kernel's exception types, all derived from LumosException so that one catch covers
 * them all. Each one carries a message. LumosException and ItemLoadException also accept a
 * Translatable, which becomes a plain string when the exception is created. Every type is
 * Serializable and has the protected SerializationInfo constructor, which the runtime needs to
 * rebuild it after serialization.
 */
using System;
using System.Runtime.Serialization;
using LumosLIB.Tools.I18n;

namespace org.symefen.lumos.Kernel.Exceptions
{
	/// <summary>
	/// Base of the kernel's own exceptions.
	/// </summary>
	[Serializable]
	public class LumosException : Exception
	{
		public LumosException(string message) : base(message) { }
		public LumosException(string message, Exception inner) : base(message, inner) { }
		/// <summary>
		/// A null Translatable gives a null message, and Exception then reports its default text.
		/// Otherwise the translated text is fixed here by ToString.
		/// </summary>
		public LumosException(Translatable message) : base(message == null ? null : message.ToString()) { }
		/// <summary>
		/// Each derived exception chains its own serialization constructor to this one, so the
		/// message and inner exception are restored by Exception.
		/// </summary>
		protected LumosException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	/// <summary>An item could not be read back from its stored form.</summary>
	[Serializable]
	public class ItemLoadException : LumosException
	{
		public ItemLoadException(string message) : base(message) { }
		public ItemLoadException(Translatable message) : base(message) { }
		protected ItemLoadException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		/// <summary>
		/// The message is built through Translatable._ with what and where as {0} and {1}. For
		/// example, UnableToLoad("the layer", "the project") reads "Unable to load the layer in the
		/// project" before translation.
		/// </summary>
		public static ItemLoadException UnableToLoad(string what, string where)
		{
			return new ItemLoadException(Translatable._("Unable to load {0} in {1}", what, where));
		}
	}

	/// <summary>An item could not be written to its stored form.</summary>
	[Serializable]
	public class ItemSaveException : LumosException
	{
		public ItemSaveException(string message) : base(message) { }
		protected ItemSaveException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	[Serializable]
	public class AlreadyRegisteredException : LumosException
	{
		public AlreadyRegisteredException(string message) : base(message) { }
		protected AlreadyRegisteredException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	[Serializable]
	public class NotRegisteredException : LumosException
	{
		public NotRegisteredException(string message) : base(message) { }
		protected NotRegisteredException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	/// <summary>The named item does not exist.</summary>
	[Serializable]
	public class NotExistingException : LumosException
	{
		/// <summary>
		/// The missing item's name, kept apart from the free-text message. It is set only by the
		/// public constructor.
		/// </summary>
		public string Name { get; private set; }

		public NotExistingException(string name, string message) : base(message)
		{
			Name = name;
		}
		/// <summary>
		/// Only the base fields are restored on this path. Name is not read from info here.
		/// </summary>
		protected NotExistingException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	/// <summary>A dependency of a manager or service is missing.</summary>
	[Serializable]
	public class MissingDependencyException : LumosException
	{
		public MissingDependencyException(string message) : base(message) { }
		protected MissingDependencyException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	/// <summary>Managers or services depend on each other in a cycle.</summary>
	[Serializable]
	public class DeadlockException : LumosException
	{
		public DeadlockException(string message) : base(message) { }
		protected DeadlockException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	[Serializable]
	public class NotAllowedException : LumosException
	{
		public NotAllowedException(string message) : base(message) { }
		protected NotAllowedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
