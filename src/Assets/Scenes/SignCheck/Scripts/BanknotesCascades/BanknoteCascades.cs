using System.Collections.Generic;
using Assets.Scenes.SignCheck.Scripts.Cascades;

namespace Assets.Scenes.SignCheck.Scripts.BanknotesCascades
{
    /// <summary>
    /// The detectors of one nominal and the rule that turns their two views into a result; only
    /// one of the two change cascades is set.
    /// </summary>
    public class BanknoteCascades
    {
        public bool IsFlashLedActivate;
        public List<HogCascade> HogCascades = new List<HogCascade>();
        public ExtremumChangesCascade ExtremumChangesCascade;
        public AveredgeColorChangesCascade AveredgeColorChangesCascade;
    }
}
