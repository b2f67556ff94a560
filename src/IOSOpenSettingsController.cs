/*
 * Declares IOSOpenSettingsController as a plain class with no members.
 */
using UnityEngine;

public class IOSOpenSettingsController 
{
}
