namespace LumosLIB.Kernel.Scene.Fanning.Parameter
{
    /// <summary>
    /// An instance of a fanning parameter, created by its IParameterHandler.
    /// </summary>
    public interface IParameter
    {
    }
}
