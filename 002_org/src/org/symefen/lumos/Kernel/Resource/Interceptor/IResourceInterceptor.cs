/*
 * Hook registered on IResourceManager around resource queries: each method receives the request or
 * the manager's own result, returns a bool, and hands back a replacement value through its out
 * parameter.
 */
using System.Collections.Generic;

namespace org.symefen.lumos.Kernel.Resource.Interceptor {
	public interface IResourceInterceptor {
		string Name { get; }

		bool InterceptExistsResource(EResourceDataType type, string name, bool managerResult, out bool result);
		bool InterceptAllResources(EResourceDataType type, IEnumerable<LumosDataMetadata> allResources, out IEnumerable<LumosDataMetadata> result);
		bool InterceptPreLoadResource(EResourceDataType type, string name, EResourceSource source, out string newName, out EResourceSource newSource);
		bool InterceptLoadResource(EResourceDataType type, string name, byte[] managerData, out byte[] data);
	}
}
