/*
 * NORMAL is 0, so an unassigned index state reads NORMAL, not NOT_SET.
 */
using log4net;
using LumosLIB.Attributes;
using org.symefen.lumos.Kernel.Settings;

namespace org.symefen.lumos.Kernel.SceneList
{
    public enum ESceneListIndexState
    {
        NORMAL,
        NOT_SET,
        NO_SCENE_LEFT,
    }
}
