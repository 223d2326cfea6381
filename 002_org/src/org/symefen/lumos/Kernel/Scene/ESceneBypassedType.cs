namespace org.symefen.lumos.Kernel.Scene {
    // Fading State when the recipient (kernel.scene.SceneEntry) gets bypassed
    // according to the specified fading order
    public enum ESceneBypassedType {
        /// <summary>
        /// FORWARD is 0 and is the default.
        /// </summary>
        FORWARD,
        BACKWARD
    }
}
