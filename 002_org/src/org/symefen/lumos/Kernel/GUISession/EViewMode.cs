/*
 * View modes are numbered from 1, so a default-initialized EViewMode is 0 and matches no member.
 */
namespace org.symefen.lumos.Kernel.GUISession {
    public enum EViewMode {
		VALUE = 1, 
		DELAY = 2, 
		FADE = 3
	}
}
