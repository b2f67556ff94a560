/*
 * Turns a banknote type into a short display label: the denomination, plus the issue year where
 * several issues exist.
 */
using Assets.Banknotes;

namespace Banknotes
{
    public static class BanknoteTypeToTextConverter
    {
        public static string GetBanknoteTypeName(BanknoteTypes banknoteType)
        {
            switch(banknoteType)
            {
                // Front and back of one issue fall through to a shared label, so Bnk5000_Back_2010
                // also yields "5000 (2010)".
                case BanknoteTypes.Bnk5000_Front_2010:
                case BanknoteTypes.Bnk5000_Back_2010:
                    return "5000 (2010)";
                case BanknoteTypes.Bnk5000_Front_1997:
                case BanknoteTypes.Bnk5000_Back_1997:
                    return "5000 (1997)";
                case BanknoteTypes.Bnk1000_Front_2010:
                case BanknoteTypes.Bnk1000_Back_2010:
                    return "1000 (2010)";
                case BanknoteTypes.Bnk1000_Front_2004:
                case BanknoteTypes.Bnk1000_Back_2004:
                    return "1000 (2004)";
                case BanknoteTypes.Bnk1000_Front_1997:
                case BanknoteTypes.Bnk1000_Back_1997:
                    return "1000 (1997)";
                // These types carry no side or year, so the label is just the denomination.
                case BanknoteTypes.Bnk2000:
                    return "2000";
                case BanknoteTypes.Bnk500:
                    return "500";
                case BanknoteTypes.Bnk200:
                    return "200";
                case BanknoteTypes.Bnk100:
                    return "100";
                case BanknoteTypes.Bnk50:
                    return "50";
                // Any other enum value returns the literal text "NULL", not a null reference.
                default:
                    return "NULL";
            }
        }
    }
}
