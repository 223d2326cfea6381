/*
 * Presents DMX-In values as input channels. For each of `MAX_DMX_IN_UNIVERSES` universes, the
 * constructor adds a folder metadata node plus `UNIVERSE_SIZE` channels under it, in
 * universe-major order. `setDMXChannel` relies on that order to find a channel by plain index and
 * hand it the incoming byte.
 */
using System;
using System.Linq;
using LumosLIB.Kernel;
using LumosLIB.Kernel.Log;
using DMXLIB;

namespace org.symefen.lumos.Kernel.Input
{
    /// <summary>
    /// InputLayer mit DMX-In-Werten.
    /// </summary>
    public sealed class DMXInInputLayer : AbstractInputLayer, IDMXInputLayer
    {
        public static readonly string DMX_IN_INPUT_LAYER_ID = "{7E080E80-2042-4626-81D0-EF55B4CEEFE6}";
        public static readonly string DMX_IN_INPUT_FOLDER_ID = "{af29067b-3525-494b-bc33-e7266d3daed2}";
        public static readonly string DMX_IN_INPUT_CHANNEL_ID = "{A309F32B-0ADF-42ae-9A32-C8B64DBEF1DB}";

        private readonly IGUIInputLayerManager inputLayerManager;

        public DMXInInputLayer(IGUIInputLayerManager manager)
            : base(new InputID(DMX_IN_INPUT_LAYER_ID, manager.SessionName), "DMX-IN")
        {
            inputLayerManager = manager;

            // Lege Metadata an
            for (int i = 0; i < LumosDMXConstants.MAX_DMX_IN_UNIVERSES; i++)
            {
                // The folder ID joins the folder constant and the 0-based universe index; the
                // display name is 1-based, so `i` = 0 becomes "Universe 1".
                InputChannelMetadata metadata = new InputChannelMetadata(new InputChannelID(ID,
                    string.Format("{0}-{1}", DMX_IN_INPUT_FOLDER_ID, i)),
                    string.Format("Universe {0}", i + 1));

                AddInputChannelMetadata(metadata);

                // Each channel ID joins the channel constant, universe and slot. The channel is
                // registered under its universe folder and is given its slot `j` and universe `i`.
                for (int j = 0; j < LumosDMXConstants.UNIVERSE_SIZE; j++)
                    AddInputChannel(new DMXInInputChannel(string.Format("{0}-{1}-{2}", DMX_IN_INPUT_CHANNEL_ID, i, j),
                        this, metadata, j, i), metadata);
            }
        }

        ESpecialInputLayerType ISpecialInputLayer.Type { get { return ESpecialInputLayerType.DMX_IN; } }
        object ISpecialInputLayer.Data { get { return 8; } }

        public bool setDMXChannel(int universe, int offset, byte value)
        {
            // The flat index matches the constructor's order: universe 1, offset 10 gives
            // `UNIVERSE_SIZE` + 10, the channel created with `i` = 1, `j` = 10.
            int channel = (universe * LumosDMXConstants.UNIVERSE_SIZE) + offset;
            var channels = Channels;
            // Out-of-range indices, including negative ones, return false instead of throwing.
            if (channel < 0 || channel >= channels.Count)
                return false;
            // Returns false if the slot holds a channel of another type; returns true only once
            // the value has been passed on.
            DMXInInputChannel input = channels[channel] as DMXInInputChannel;
            if (input == null)
                return false;
            input.setDMXChannel(value);
            return true;
        }
    }
}
