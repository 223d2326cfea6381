namespace org.symefen.lumos.Kernel.Scene {
    /// <summary>
    /// The values are powers of two, so states can be combined as bits. The type has no Flags
    /// attribute, so ToString shows numbers for combined values.
    /// </summary>
    public enum ESceneState {

        /// <summary>
        /// The Scene is inactive
        /// </summary>
        NONE = 0,

        /// <summary>
        /// The Scene is in some sort of preparing 
        /// (e.g. loading preset references which my be a net resource)
        /// It IS NOT prepared yet !
        /// </summary>
        PREPARING = 1,

        /// <summary>
        /// This Scene is or has been prepared and 
        /// can be fired at any time to GO
        /// </summary>
        PREPARED = 2,

        /// <summary>
        /// Wait. This scene was just called and waits for the 
        /// delay corresponding to the trigger style
        /// </summary>
        WAITING = 4,

        /// <summary>
        /// The scene-entries are currently faded
        /// </summary>
        FADING = 8,

        /// <summary>
        /// The scene is playing in original mode
        /// </summary>
        PLAYING = 16,

        /// <summary>
        /// The scene has finished
        /// </summary>
        PLAYED = 32,

        /// <summary>
        /// The scene is stopping / is on OUT
        /// </summary>
        STOPPING = 64,

        /// <summary>
        /// The scene is not playing and not even preparing
        /// </summary>
        STOPPED = 128
    }
}
