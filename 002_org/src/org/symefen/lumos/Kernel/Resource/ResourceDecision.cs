/*
 * Serializable class with no members beyond a public parameterless constructor.
 */
using System;

namespace org.symefen.lumos.Kernel.Resource {
	[Serializable]
	public sealed class ResourceDecision {
		public ResourceDecision() {}
	} // class ResourceDecision
} // ns
