/*
 * Run states of a scene list; STOPPED is 0, the default.
 */
namespace org.symefen.lumos.Kernel.SceneList
{
    public enum ESceneListState
    {
        STOPPED,
        PAUSED,
        RUNNING,
    }
}
