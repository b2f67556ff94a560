/*
 * Uses a two-position Slider as a mode switch. Whenever its integer value changes, the selected
 * side's label gets ColorActive and the other gets ColorInactive, and OnActionClicked on the
 * SignInfoScreen attached to ActionsCanvas is called. ColorActive and the handle color come from
 * the selected sign type. Start caches the slider and screen, so Update and ToggleSliderValue rely
 * on it having run.
 */
using System;
using static Assets.Scripts.DataTransferer;
using Assets.Scripts.Db;
using UnityEngine;
using UnityEngine.UI;

public class SignInfoModeSwitcher : MonoBehaviour
{
    public Canvas ActionsCanvas;

    public Text Text1;
    public Text Text2;

    public Color ColorActive;
    public Color ColorInactive;

    public GameObject Handle;

    private Slider _slider;
    private int _currentSliderValue;
    private SignInfoScreen _signInfoScrit;

    // Use this for initialization
    private void Start()
    {
        _slider = gameObject.GetComponent<Slider>();
        // Caching the starting value means the initial position never triggers OnActionClicked.
        _currentSliderValue = (int) _slider.value;

        SetTextsActivity(Text1, Text2);

        _signInfoScrit = ActionsCanvas.GetComponent<SignInfoScreen>();

        UpdateColors();
    }

    public void UpdateColors()
    {
        // This replaces any ColorActive set in the inspector with the sign type's color.
        var color = Assets.Resources.AppResources.GetColorBySignType(TransferObject.SelectedSignType);
        ColorActive = color;
        Handle.GetComponent<Image>().color = ColorActive;

        UpdateTextColors();
    }

    private void UpdateTextColors()
    {
        if (_currentSliderValue == 0)
        {
            SetTextsActivity(Text1, Text2);
        }
        else
        {
            SetTextsActivity(Text2, Text1);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if ((int) _slider.value == _currentSliderValue)
        {
            return;
        }

        _currentSliderValue = (int) _slider.value;
        UpdateTextColors();
        _signInfoScrit.OnActionClicked();
    }

    private void SetTextsActivity(Text textActive, Text textInactive)
    {
        textActive.color = ColorActive;
        textInactive.color = ColorInactive;
    }

    /// <summary>
    /// Flips 0 to 1 and 1 to 0; the change is picked up by the next Update, which recolors the
    /// labels and notifies the screen.
    /// </summary>
    public void ToggleSliderValue()
    {
        _slider.value = (int) Math.Abs(_slider.value - 1);
    }
}
