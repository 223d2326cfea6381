/*
 * The kinds of device patch: COLOR and MATRIX.
 */
namespace org.symefen.lumos.Kernel.Devices {

	public enum EPatchType {

		COLOR,
		MATRIX,

	}
}
