/*
 * Static fields keep their values across scene loads; BackScene is nullable and starts as null.
 */
namespace Assets.Scripts
{
    using UnityEngine;

    public static class DataTransferer
    {
        public static Scenes? BackScene = null;
        public static BanknoteData TransferObject;
        public static object SignInfoObject;
        public static bool IsDescriptionActivated = false;
        public static bool IsActionActivated = false;
    }
}
