/*
 * Holds a serializable snapshot of a speed master. The constructor copies ID, name, number, master
 * speed and fader value into properties that only the constructor sets.
 */
using System;
using org.symefen.lumos.Kernel.Master;


namespace org.symefen.lumos.Kernel.Master
{
    [Serializable]
    public class SpeedMasterMetadata : ISpeedMaster
    {
        public string ID { get; private set; }
        public string Name { get; private set; }
        public uint Number { get; private set; }
        public double MasterSpeed { get; private set; }
        public double FaderValue { get; private set; }

        /// <summary>
        /// A null speedMaster throws NullReferenceException on the first read, because nothing
        /// checks it first.
        /// </summary>
        public SpeedMasterMetadata(ISpeedMaster speedMaster)
        {
            Name = speedMaster.Name;
            ID = speedMaster.ID;
            Number = speedMaster.Number;
            MasterSpeed = speedMaster.MasterSpeed;
            FaderValue = speedMaster.FaderValue;
        }
    }
}
