using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Audio
{
    /// <summary>
    /// The kernel's audio manager, found and started by the run manager: it describes the SOUND
    /// resources with their details, duration and the WAVE and FFT files made from them.
    /// </summary>
    public class AudioManager : AbstractAudioManager, IManager
    {
        private static readonly AudioManager instance = new AudioManager();

        public static AudioManager getInstance()
        {
            return instance;
        }

        private readonly Dictionary<string, AudioMetadata> known = new Dictionary<string, AudioMetadata>();

        private AudioManager()
        {
        }

        public ReadOnlyCollection<Type> ManagerDependencies =>
            new ReadOnlyCollection<Type>(new[] { typeof(ResourceManager) });

        public void initialize() => initializeManager();
        public void shutdown() => shutdownManager();

        /// <summary>
        /// The metadata of every SOUND resource; a resource that is new or changed since the last
        /// call gets its WAVE and FFT files made now.
        /// </summary>
        public override ReadOnlyCollection<AudioMetadata> AudioMetadata
        {
            get
            {
                IResourceManager rm = ResourceManager.getInstance();
                var result = new List<AudioMetadata>();
                lock (known)
                {
                    foreach (LumosDataMetadata data in rm.allResources(EResourceDataType.SOUND))
                    {
                        AudioMetadata meta;
                        if (!known.TryGetValue(data.Name, out meta) || meta.ChangeDate != data.ChangeDate || meta.FileSize != data.FileSize)
                            known[data.Name] = meta = createAudioMetadata(rm, data);
                        result.Add(meta);
                    }
                }
                return result.AsReadOnly();
            }
        }

        private AudioMetadata createAudioMetadata(IResourceManager rm, LumosDataMetadata data)
        {
            byte[] sound = rm.loadResource(EResourceDataType.SOUND, data.Name);
            string extension = Path.GetExtension(data.Name);
            string dir = Path.GetDirectoryName(rm.getTempResourceFilepath());
            TimeSpan duration = TimeSpan.Zero;
            string wavePath = sound.GetWAVE(extension, Path.Combine(dir, "WAVE"), ci => duration = ci.Duration);
            string fftPath = sound.GetFFT(extension, Path.Combine(dir, "FFT"));
            string details;
            using (var ms = sound.ToMS())
                details = ms.GetDetails(extension);
            return new AudioMetadata(data, fftPath, wavePath, details, duration);
        }

        protected override void shutdownManager()
        {
            base.shutdownManager();
            lock (known)
                known.Clear();
        }
    }
}
