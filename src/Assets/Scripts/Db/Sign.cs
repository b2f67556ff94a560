namespace Assets.Scripts.Db
{
    using UnityEngine;

    /// <summary>
    /// Структура, описывающая привязку признака к банкноте.
    /// </summary>
    public struct Sign
    {
        /// <summary>
        /// Type is kept as a raw long alongside the SignType enum value.
        /// </summary>
        public long Id;
        public long Type;
        public SignType SignType;

        public float X;
        public float Y;

        /// <summary>
        /// Copying the struct copies these GameObject references, not the objects.
        /// </summary>
        public GameObject Button;
        public GameObject ButtonOnBanknote;
    }
}
