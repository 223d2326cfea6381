using System;

// Stand-in for the texture manager of the XNA views (the 3D stage view of the GUI), which cannot
// be had here. The resource manager hands it the callback through which it loads image bytes;
// the stand-in only keeps that callback.
namespace org.symefen.lumos.XNAViews
{
    public class TextureManager
    {
        private static readonly TextureManager instance = new TextureManager();

        public static TextureManager getInstance()
        {
            return instance;
        }

        public Func<string, byte[]> ResourceManagerCallback { get; set; }
    }
}
