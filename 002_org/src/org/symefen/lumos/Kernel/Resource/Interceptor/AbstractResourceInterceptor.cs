/*
 * Base resource interceptor in which every hook does nothing: each Intercept method returns false
 * and sets its out values to neutral defaults. Subclasses override only the hooks they need and
 * must supply Name.
 */
using System.Collections.Generic;

namespace org.symefen.lumos.Kernel.Resource.Interceptor {
    public abstract class AbstractResourceInterceptor : IResourceInterceptor {
        #region Methods
        public abstract string Name { get; }

        public virtual bool InterceptExistsResource(EResourceDataType type, string name, bool managerResult, out bool result) {
            result = false;
            return false;
        }

        public virtual bool InterceptAllResources(EResourceDataType type, IEnumerable<LumosDataMetadata> allResources, out IEnumerable<LumosDataMetadata> result) {
            result = null;
            return false;
        }

        /// <summary>
        /// Unlike the other hooks, this one passes name and source through unchanged, so reading
        /// the out values gives back the original request.
        /// </summary>
        public virtual bool InterceptPreLoadResource(EResourceDataType type, string name, EResourceSource source, out string newName, out EResourceSource newSource) {
            newName = name;
            newSource = source;
            return false;
        }

        public virtual bool InterceptLoadResource(EResourceDataType type, string name, byte[] managerData, out byte[] data) {
            data = null;
            return false;
        }
        #endregion
    }
}
