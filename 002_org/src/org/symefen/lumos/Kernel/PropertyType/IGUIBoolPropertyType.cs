using org.symefen.lumos.Kernel.Monitoring;
using org.symefen.lumos.Kernel.PropertyType;

namespace org.symefen.lumos.Kernel.PropertyType
{
    /// <summary>
    /// Boolean property, displayed with TrueText and FalseText.
    /// </summary>
    public interface IGUIBoolPropertyType : IGUIPropertyType
    {
        /// <summary>
        /// Will return the text used to display true
        /// </summary>
        string TrueText { get; }

        /// <summary>
        /// Will return the text used to display false
        /// </summary>
        string FalseText { get; }

        /// <summary>
        /// If true, this property is enabled and can bed altered
        /// </summary>
        bool IsBoolEnabled { get; }
    }
}
