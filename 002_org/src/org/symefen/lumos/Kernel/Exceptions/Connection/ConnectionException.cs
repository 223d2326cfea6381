/*
 * Remoting exception that also carries the remote host and a set of inner remoting exceptions
 * across serialization. GetObjectData writes both under fixed keys, the deserialization
 * constructor reads them back, and OnDeserialized then moves the inner exceptions from the private
 * field into the public property. The renderer lets log4net print these extra values ahead of the
 * normal exception output.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization;
using log4net.ObjectRenderer;

namespace org.symefen.lumos.Kernel.Exceptions.Connection
{
    [Serializable]
    public class ConnectionException : RemotingException
    {
        public string RemoteHost { get; set; }
        public RemotingException[] InnerExceptions { get; set; }

        private RemotingException[] _innerExceptions;

        public ConnectionException() {}
        public ConnectionException(string message) : base(message) {}
        public ConnectionException(string message, Exception innerException) : base(message, innerException) {}

        public ConnectionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // A missing entry makes GetValue throw, and the exception is swallowed, so the rest
            // still loads with that value left null.
            try { _innerExceptions = (RemotingException[])info.GetValue("InnerExceptions", typeof(RemotingException[])); }
            catch { }
            try { RemoteHost = (string)info.GetValue("RemoteHost", typeof(string)); }
            catch { }
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("InnerExceptions", InnerExceptions, typeof(RemotingException[]));
            info.AddValue("RemoteHost", RemoteHost, typeof(string));
            // The keys written here must match the ones read in the deserialization constructor.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Runs after the constructor, once the whole object graph is deserialized.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext ctx)
        {
            InnerExceptions = _innerExceptions;
            _innerExceptions = null;
        }
    }

    public class ConnectionExceptionRenderer : IObjectRenderer
    {
        public void RenderObject(RendererMap rendererMap, object obj, System.IO.TextWriter writer)
        {
            var renderer = rendererMap.Get(typeof(Exception));
            // Without a renderer registered for Exception, nothing is written at all.
            if (renderer == null)
                return;

            var econ = obj as ConnectionException;
            if (econ != null)
            {
                writer.WriteLine("RemoteHost: {0}", econ.RemoteHost);

                if (econ.InnerExceptions != null)
                {
                    foreach (var rex in econ.InnerExceptions)
                    {
                        writer.Write("InnerException: ");
                        renderer.RenderObject(rendererMap, rex, writer);
                    }
                }
            }

            // Every object, ConnectionException or not, ends with the standard Exception
            // rendering.
            renderer.RenderObject(rendererMap, obj, writer);
        }
    }
}
