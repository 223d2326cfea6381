/*
 * Enumerates radix scroll patterns: None, Fill, Outside and Inside, alternating by ring or by
 * segment, segments clockwise or counter-clockwise, and spirals in or out. Values are implicit
 * from 0, so their order fixes their numbers.
 */
using LumosLIB.Tools.I18n;

namespace LumosLIB.Tools {

    public enum ERadixScrollDirection {

        [T("None")]
        None,

        [T("Fill")]
        Fill,

        [T("Outside")]
        Outside,

        [T("Inside")]
        Inside,

        [T("Alternate Ring")]
        AlternateRing,

        [T("Alternate Segment")]
        AlternateSegment,

        [T("Segments CW")]
        SegmentsCW,

        [T("Segments CCW")]
        SegmentsCCW,

        [T("Spiral In")]
        SpiralIn,

        [T("Spiral Out")]
        SpiralOut

    }

}
