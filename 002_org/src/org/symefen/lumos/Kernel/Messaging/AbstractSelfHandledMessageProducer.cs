/*
 * Keeps, for each message ID, a bag of listeners and delivers messages to them synchronously. Two
 * abstract hooks let a subclass accept or refuse a registration and react when the first listener
 * for an ID arrives or the last one leaves. Registration, deregistration and sending all lock the
 * same dictionary, so a message is never dispatched while the bag for its ID is being created or
 * dropped. When no bag exists for an ID, no message is built and sending returns false.
 */
using System;
using System.Collections.Generic;
using org.symefen.lumos.Kernel.Messaging.Listener;
using org.symefen.lumos.Kernel.Messaging.Message;
using org.symefen.lumos.Kernel.Messaging.Producer;
using LumosLIB.Kernel.Log;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging
{
	public abstract class AbstractSelfHandledMessageProducer : ISelfHandledMessageProducer
	{
		/// <summary>
		/// An entry exists only while its bag has at least one listener, because deregistration
		/// removes it when the count reaches zero; sendMessage relies on this when it uses
		/// ContainsKey as a "has listeners" test.
		/// </summary>
		private readonly Dictionary<string, ListenerBag> listeners = new Dictionary<string, ListenerBag>();

		protected readonly ILumosLog log;

		private readonly string producerId;

		protected AbstractSelfHandledMessageProducer(string id)
		{
			log = LumosLogger.getInstance(GetType());
			producerId = id;
		}

		void ISelfHandledMessageProducer.registerMessageListener(IMessageListener listener, string messageID)
		{
			lock (listeners)
			{
				bool first = !listeners.ContainsKey(messageID);
				// The subclass hook runs before the bag is created and can veto, so a refused
				// first listener leaves nothing behind. A duplicate listener still reaches the
				// hook, with first set to false, and is then rejected by AddListener without
				// logging.
				if (registerMessageListener(messageID, first))
				{
					if (first)
						listeners[messageID] = new ListenerBag(messageID);

					if (listeners[messageID].AddListener(listener))
						log.Debug("Registered Message Listener {0} in Producer {1} for MessageID {2}.",
							listener, ((IMessageProducer) this).ProducerID, messageID);
				}
			}
		}

		void ISelfHandledMessageProducer.deregisterMessageListener(IMessageListener listener, string messageID)
		{
			lock (listeners)
			{
				if (listeners.ContainsKey(messageID) && listeners[messageID].RemoveListener(listener))
				{
					// This is computed after the removal, so it is true when the removed listener
					// was the only one; the hook runs before the bag is dropped.
					bool last = listeners[messageID].ListenerCount == 0;

					deregisterMessageListener(messageID, last);

					if (last)
						listeners.Remove(messageID);

					log.Debug("Deregistered Message Listener {0} in Producer {1} for MessageID {2}.",
						listener, ((IMessageProducer) this).ProducerID, messageID);
				}
			}
		}

		void ISelfHandledMessageProducer.setMessageFilter(MessageFilter filter, IMessageListener listener, string messageID)
		{
			log.Warn("Setting MessageFilter on Listener {0} for Message: {1}. That's not implemented so nothing will happen ;-)", listener, messageID);
		}

		void ISelfHandledMessageProducer.removeMessageFilter(IMessageListener listener, string messageID)
		{
			log.Warn("Removing MessageFilter on Listener {0} for Message: {1}. That's not implemented so nothing will happen ;-)", listener, messageID);
		}


		string IMessageProducer.ProducerID
		{
			get { return producerId; }
		}

		protected bool sendMessage(string messageId, string optId, string payload, params object[] data)
		{
			lock (listeners)
			{
				if (listeners.ContainsKey(messageId))
				{
					GenericMessage message = new GenericMessage(optId ?? messageId, payload,data);
					sendMessageInternal(messageId, message);
					return true;
				}
				return false;
			}
		}

		protected bool sendMessage(string messageId, IMessage message)
		{
			lock (listeners)
			{
				if (listeners.ContainsKey(messageId))
				{
					sendMessageInternal(messageId, message);
					return true;
				}
				return false;
			}
		}

		private void sendMessageInternal(string messageId, IMessage message)
		{
			// The message's IDs are overwritten, so listeners see the ID it was routed under and
			// this producer as the sender; the caller's instance is changed as well.
			message.MessageID = messageId;
			message.ProducerID = ((IMessageProducer) this).ProducerID;
			
			listeners[messageId].SendListenerMessage(message);
		}

		protected abstract bool registerMessageListener(string messageId,bool first);
		protected abstract void deregisterMessageListener(string messageId,bool last);

		/// <summary>
		/// Holds the listeners for one message ID. Its own lock is always taken inside the
		/// producer's dictionary lock, so the two locks are acquired in the same order every time.
		/// </summary>
		protected class ListenerBag
		{
			public readonly string MessageID;

			private readonly List<IMessageListener> listeners = new List<IMessageListener>();

			public ListenerBag(string messageId)
			{
				MessageID = messageId;
			}

			public int ListenerCount
			{
				get
				{
					lock (listeners)
					{
						return listeners.Count;
					}
				}
			}

			public event EventHandler FirstListenerRegistered;
			public event EventHandler LastListenerDeregistered;

			public bool AddListener(IMessageListener listener)
			{
				lock (listeners)
				{
					if (!listeners.Contains(listener))
					{
						listeners.Add(listener);
						if (listeners.Count == 1 && FirstListenerRegistered != null)
							FirstListenerRegistered(this, EventArgs.Empty);
						return true;
					}
					return false;
				}
			}

			public bool RemoveListener(IMessageListener listener)
			{
				lock (listeners)
				{
					if (listeners.Contains(listener))
					{
						bool b = listeners.Remove(listener);
						if (listeners.Count == 0 && LastListenerDeregistered != null)
							LastListenerDeregistered(this, EventArgs.Empty);
						return b;
					}
					return false;
				}
			}

			public void SendListenerMessage(IMessage message)
			{
				lock (listeners)
				{
					// Iterates over a copy, so a listener that deregisters itself during onMessage
					// on the same thread (the locks are re-entrant) does not break the loop; an
					// exception from one listener stops delivery to the rest.
					foreach (IMessageListener listener in listeners.ToArray())
						listener.onMessage(message);
				}
			}
		}
	}
}
