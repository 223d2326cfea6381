using System;

namespace org.symefen.lumos.Kernel.Naming
{
	/// <summary>
	/// defines a collaborator that can be resolved within an IKernelContext
	/// </summary>
	public interface ILookupable {
		/// <summary>
		/// Listeners should unsubscribe when Disposed fires. After that, IsDisposed is true and the
		/// instance should not be used.
		/// </summary>
		event PropertyChangedEvent PropertyChanged;
		event EventHandler Disposed;

		/// <summary>
		/// The fully qualified name of this lookupable instance
		/// including the name of the context it participates.
		/// </summary>
		string FQN { get; }

		/// <summary>
		/// Callers should check this before using a lookupable that was resolved earlier.
		/// </summary>
		bool IsDisposed { get; }
	}

	/// <summary>
	/// This is a custom delegate rather than the BCL PropertyChangedEventHandler, so subscribers
	/// must match this signature.
	/// </summary>
	public delegate void PropertyChangedEvent(object sender, PropertyChangedEventArgs args);
}
