/*
 * Immutable, serializable name/value pair for a track setting, set only in its constructor.
 */
#region using statements

using System;

#endregion


namespace org.symefen.lumos.Kernel.Timecode.Tracks
{
    [Serializable]
    public struct TrackConfig
    {
        public readonly String Name;
        public readonly String Value;
        
        public TrackConfig(String name, String value)
        {
            Name = name;
            Value = value;
        }
    }
}
