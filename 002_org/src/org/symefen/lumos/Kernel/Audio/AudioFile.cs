using System;

namespace org.symefen.lumos.Kernel.Audio
{
    /// <summary>
    /// A sound file, named by its SOUND resource name.
    /// </summary>
    [Serializable]
    public class AudioFile
    {
        public AudioFile(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
