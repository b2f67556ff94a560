/*
 * Reports whether a banknote type has a sign available; only the 2010 front of the 5000 note does.
 */
using Banknotes;
using UnityEngine;

namespace Assets.Banknotes
{
    public static class BanknoteTypeCheckSignAvailable
    {
        public static bool CheckSignAvailable(BanknoteTypes banknoteType)
        {
            if (banknoteType == BanknoteTypes.Bnk5000_Front_2010)
            {
                return true;
            }
            return false;
        }
    }
}
