/*
 * Names one channel of the RGB, CMY or HSV color models. RED, GREEN and BLUE are fixed at 0 to 2,
 * later members continue from 3, and UNKNOWN is -1.
 */
namespace LumosLIB.Tools {

    public enum EColorComponent {

        UNKNOWN = -1,
        RED = 0,
        GREEN = 1,
        BLUE = 2,
        CYAN,
        MAGENTA,
        YELLOW,
        HUE,
        SATURATION,
        VALUE

    }

}
