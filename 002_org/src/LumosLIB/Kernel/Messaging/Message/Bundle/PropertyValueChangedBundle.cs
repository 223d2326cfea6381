using LumosLIB.Kernel.DataNode;
using LumosLIB.Kernel.Fixture;
using LumosLIB.Kernel.Messaging.Message.Event;
using org.symefen.lumos.Kernel.Messaging.Message.Impl;

namespace LumosLIB.Kernel.Messaging.Message.Bundle
{
    /// <summary>
    /// Contains no members or behaviour.
    /// </summary>
    class PropertyValueChangedBundle
    {
        public PropertyValueChangedBundle()
        {
        }
    }
}
