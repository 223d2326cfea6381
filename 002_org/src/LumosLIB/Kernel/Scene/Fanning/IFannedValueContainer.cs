namespace LumosLIB.Kernel.Scene.Fanning
{
    /// <summary>
    /// A property value spread over several slots: the operator joining them, the slot values
    /// (a slot may hold a parameter text) and whether the value is valid.
    /// </summary>
    public interface IFannedValueContainer
    {
        string Operator { get; }
        object[] FanningValues { get; }
        bool isValid { get; }
    }
}
