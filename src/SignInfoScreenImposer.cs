using UnityEngine;

/// <summary>
/// Keeps the screen orientation the sign info screen's parts lay themselves out by.
/// </summary>
public class SignInfoScreenImposer : MonoBehaviour
{
    public ScreenOrientation CurrentScreenOrientation;

    private void Start()
    {
        CurrentScreenOrientation = Screen.orientation;
    }

    private void Update()
    {
        CurrentScreenOrientation = Screen.orientation;
    }
}
