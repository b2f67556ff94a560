/*
 * Enumerates banknote kinds; 5000 and 1000 have separate front and back members for each of their
 * years, while smaller notes have one member each.
 */
namespace Banknotes
{
    /// <summary>
    /// Типы банкнот
    /// </summary>
    public enum BanknoteTypes
    {
        None,
        Bnk5000_Front_2010,
        Bnk5000_Back_2010,
        Bnk5000_Front_1997,
        Bnk5000_Back_1997,

        Bnk1000_Front_2010,
        Bnk1000_Back_2010,
        Bnk1000_Front_2004,
        Bnk1000_Back_2004,
        Bnk1000_Front_1997,
        Bnk1000_Back_1997,

        Bnk2000,
        Bnk500,
        Bnk200,
        Bnk100,
        Bnk50
    }
}
