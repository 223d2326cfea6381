/*
 * Holds a serializable snapshot of a parameter master. The constructor copies ID, name, number,
 * value and fader value from any IParameterMaster into properties that only the constructor sets.
 */
using System;
using org.symefen.lumos.Kernel.Master;


namespace org.symefen.lumos.Kernel.Master
{
    [Serializable]
    public class ParameterMasterMetadata : IParameterMaster
    {
        public string ID { get; private set; }
        public string Name { get; private set; }
        public uint Number { get; private set; }
        public double Value { get; private set; }
        public double FaderValue { get; private set; }

        /// <summary>
        /// A null parameterMaster throws NullReferenceException on the first read, because nothing
        /// checks it first.
        /// </summary>
        public ParameterMasterMetadata(IParameterMaster parameterMaster)
        {
            Name = parameterMaster.Name;
            ID = parameterMaster.ID;
            Number = parameterMaster.Number;
            Value = parameterMaster.Value;
            FaderValue = parameterMaster.FaderValue;
        }
    }
}
