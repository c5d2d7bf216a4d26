using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_IG_LoadPanel: the Inspector-filled references of its HUD component (HCOM_IG_LoadPanel),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_IG_LoadPanel : AbstractHComponentDescriptor
    {
        public enum VehicleType { IsLoader, IsDumper, IsBackhoeLoader }

        [System.Serializable]
        public struct LoaderPanel
        {
            public Percent LoaderCargoPercent;
            public TonsCargo RocksUnloadedOnDumper;
            public TonsCargo RocksUnloadedOnGround;
            public TonsCargo SandUnloadedOnDumper;
            public TonsCargo SandUnloadedOnGround;
        }

        [System.Serializable]
        public struct DumperPanel
        {
            public Percent DumperCargoPercent;
            public TonsCargo MaterialUnloadedOnCrusher;
        }

        [System.Serializable]
        public struct BackhoeLoaderPanel
        {
            public Percent BackhoeLoaderCargoPercent;
            public TonsCargo SandUnloadedOnDumper;
            public TonsCargo SandUnloadedOnGround;
        }

        public VehicleType Vehicle;
        public LoaderPanel LoaderInGamePanel;
        public DumperPanel DumperInGamePanel;
        public BackhoeLoaderPanel BackhoeLoaderInGamePanel;
    }
}
