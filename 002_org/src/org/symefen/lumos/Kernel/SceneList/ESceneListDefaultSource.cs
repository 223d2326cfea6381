/*
 * Two described choices for a scene list source, keyed "SetInDefaults" and "LastSet"; SET_DEFAULT
 * is 0 and so the default value.
 */
using LumosLIB.Attributes;
using org.symefen.lumos.Kernel.Settings;
using log4net;

namespace org.symefen.lumos.Kernel.SceneList
{
    [ParameterDescription("Source", "Source")]
    public enum ESceneListDefaultSource
    {
        [ParameterDescription("SetInDefaults", "Set in defaults")]
        SET_DEFAULT,
        [ParameterDescription("LastSet", "Last set")]
        LAST_SET,
    }
}
