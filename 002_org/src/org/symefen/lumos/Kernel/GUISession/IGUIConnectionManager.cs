/*
 * GUI-side handle on a session connection. It receives message batches, reports system info and a
 * Dirty flag, and answers pings. It also drives project load, close and save, each returning
 * IOError results. Raw byte data passes through it tagged with a source session.
 */
using System.Collections.Generic;
using org.symefen.lumos.Kernel.Messaging.Listener;
using org.symefen.lumos.Kernel.Messaging.Message;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.GUISession {
	public interface IGUIConnectionManager : IMessageListener {

		void onMessage(IMessage[] messages);

		LumosSystemInfo SystemInfo { get; }

		string sendPing(string s);

		bool Dirty { get; }

		IEnumerable<IOError> loadProject(); //loads project from xml

		bool askCloseProject(string sourceSession);

		IEnumerable<IOError> closeProject();
		
		IEnumerable<IOError> saveProject(); //saves the project


        void transportData(byte[] data, string sourceSession);


        void informSessionDisposed();

		bool beforeLoadProject();
	}


}
