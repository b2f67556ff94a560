/*
 * Switches image targets and position checkers so that only one nominal's note is tracked.
 * InitTargetEnabledState picks the entry whose Nominal matches. It turns that entry's front and
 * back targets on and turns off every other entry's targets and checkers. It leaves the chosen
 * entry's checkers alone; ActivateCurrentPositionChecker then sets them for the pose being
 * checked. The getters return the chosen entry's parts, or null when no entry matched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scenes.SignCheck.Scripts;
using Assets.Scenes.SignCheck.Scripts.Vuforia;

/// <summary>
/// The image targets of one nominal's note and the checkers of its two poses.
/// </summary>
[Serializable]
public class BanknoteTargets
{
    /// <summary>
    /// Compared with the name passed to InitTargetEnabledState by exact, case-sensitive string
    /// equality.
    /// </summary>
    public string Nominal;
    public OnFindTarget FrontTarget;
    public OnFindTarget BackTarget;
    public ImageTargetPositionChecker Position1Checker;
    public ImageTargetPositionChecker Position2Checker;
}

/// <summary>
/// Holds the image targets of every nominal; only the checked nominal's targets are tracked.
/// </summary>
public class BanknotePositionChecker : MonoBehaviour
{
    public List<BanknoteTargets> Banknotes = new List<BanknoteTargets>();

    /// <summary>
    /// Set by InitTargetEnabledState. If two entries share a Nominal, the later one becomes
    /// current, though both keep their targets on.
    /// </summary>
    private BanknoteTargets current;

    public void InitTargetEnabledState(string bnkName)
    {
        // Cleared first, so a name with no match leaves nothing current and every target off.
        current = null;
        foreach (var banknote in Banknotes)
        {
            var isCurrent = banknote.Nominal == bnkName;
            if (isCurrent)
            {
                current = banknote;
            }

            SetTargetEnabled(banknote.FrontTarget, isCurrent);
            SetTargetEnabled(banknote.BackTarget, isCurrent);
            if (!isCurrent)
            {
                SetCheckerEnabled(banknote.Position1Checker, false);
                SetCheckerEnabled(banknote.Position2Checker, false);
            }
        }
    }

    public OnFindTarget GetOnFindBanknoteInformer()
    {
        return current != null ? current.FrontTarget : null;
    }

    public OnFindTarget GetOnFindBackBanknoteInformer()
    {
        return current != null ? current.BackTarget : null;
    }

    public ImageTargetPositionChecker GetPosition1Checker()
    {
        return current != null ? current.Position1Checker : null;
    }

    public ImageTargetPositionChecker GetPosition2Checker()
    {
        return current != null ? current.Position2Checker : null;
    }

    /// <summary>
    /// Only the checker of the given position runs; with no position (a result is shown) neither does.
    /// </summary>
    public void ActivateCurrentPositionChecker(BanknotePosition position)
    {
        if (current == null)
        {
            return;
        }

        // Checkers are matched by reference. A position whose checker belongs to neither pose
        // turns both off.
        SetCheckerEnabled(current.Position1Checker, position != null && position.ImageTargetPositionChecker == current.Position1Checker);
        SetCheckerEnabled(current.Position2Checker, position != null && position.ImageTargetPositionChecker == current.Position2Checker);
    }

    private static void SetTargetEnabled(OnFindTarget target, bool isEnabled)
    {
        // Null slots, such as an entry left partly empty in the inspector, are skipped.
        if (target == null)
        {
            return;
        }

        target.enabled = isEnabled;
        target.gameObject.SetActive(isEnabled);
    }

    private static void SetCheckerEnabled(ImageTargetPositionChecker checker, bool isEnabled)
    {
        if (checker != null)
        {
            checker.enabled = isEnabled;
        }
    }
}
