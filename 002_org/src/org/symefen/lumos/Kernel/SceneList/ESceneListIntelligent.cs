/*
 * Described choices for intelligent selection in a scene list: NONE, the zero default, then
 * NUMBER, NAME and PROPETRTYS, whose keys all extend the enum's own "Intelligent selection" key
 * with "#" and a suffix.
 */
using LumosLIB.Attributes;
using org.symefen.lumos.Kernel.Settings;
using log4net;

namespace org.symefen.lumos.Kernel.SceneList
{
    [ParameterDescription("Intelligent selection", "Intelligent")]
    public enum ESceneListIntelligent
    {
        [ParameterDescription("Intelligent selection#None", "None")]
        NONE,
        [ParameterDescription("Intelligent selection#Number", "Number")]
        NUMBER,
        [ParameterDescription("Intelligent selection#Name", "Name")]
        NAME,
        [ParameterDescription("Intelligent selection#Propertys", "Propertys")]
        PROPETRTYS,
    }
}
