
/*
 * Internal class with only an empty constructor and no data or behavior.
 */
namespace LumosLIB.Kernel.Messaging.Message.Bundle
{
    class PropertyValueChangedBundle
    {
        public PropertyValueChangedBundle()
        {
        }
    }
}
