/*
 * Modes for transporting session data: NONE, ALL, INCLUDE, EXCLUDE, NOT_ME and JUST_ME. NONE is 0
 * and therefore the default.
 */
namespace org.symefen.lumos.Kernel.GUISession
{

	public enum ESessionDataTransportType {
        
		NONE,
		ALL,
		INCLUDE,
		EXCLUDE,
		NOT_ME,
		JUST_ME
	}
}
