/*
 * Why a scene list index was set: AUTO (0, the default) or USER_SET.
 */
using LumosLIB.Attributes;
namespace org.symefen.lumos.Kernel.SceneList
{
    public enum ESceneListIndexReason
    {
        AUTO,
        USER_SET,
    }
}
