/*
 * Bundles one banknote's nominal, modification, side, light and selected sign type.
 */
namespace Assets.Scripts
{
    public struct BanknoteData
    {
        public string Nominal;
        public string Modification;
        public string Side;
        public string Light;

        public SignType SelectedSignType;
        public bool[] Types;
    }
}
