/*
 * Help screen shown before the sign check. On start it locks the screen to landscape-left, titles
 * the page with the nominal and modification from TransferObject, and loads that nominal's help
 * images and instruction text through SignCheckHelper. Back, triggered by its button or the Escape
 * key, loads a fixed scene. The check button saves the "do not show again" choice to PlayerPrefs
 * and opens the check scene.
 */
using Assets.Resources.StringResources;
using Assets.Scenes.SignCheckHelp;
using Assets.Scripts;
using static Assets.Scripts.DataTransferer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SignCheckHelp : MonoBehaviour
{
    public Text Title;
    public Toggle NotShowToggle;

    public Text ActionBetweenPosition;

    public GameObject Num1RawImage;
    public GameObject Num2RawImage;
    public GameObject HelpImage1RawImage;
    public GameObject HelpImage2RawImage;
    public GameObject SignCheckButtonRawImage;

    public MenuPanel MenuPanel;

    void Start()
    {
        // Only landscape-left autorotation is allowed and the orientation is forced, so the layout
        // matches the orientation passed to MenuPanel at the end of Start.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Screen.autorotateToLandscapeLeft      = true;
        Screen.autorotateToLandscapeRight     = Screen.autorotateToPortrait = Screen.autorotateToPortraitUpsideDown = false;
        Screen.orientation = ScreenOrientation.LandscapeLeft;

        var selNominal = TransferObject.Nominal;
        
        // The values are concatenated as they are, so a null nominal or modification leaves that
        // part empty.
        Title.text = selNominal + "₽ (" + TransferObject.Modification + ")";

        Num1RawImage.GetComponent<RawImage>().texture         = TextureManager.GetTexture(SignCheckHelper.GetSignHelpNum1ByNominal(selNominal));
        Num2RawImage.GetComponent<RawImage>().texture         = TextureManager.GetTexture(SignCheckHelper.GetSignHelpNum2ByNominal(selNominal));
        HelpImage1RawImage.GetComponent<RawImage>().texture   = TextureManager.GetTexture(SignCheckHelper.GetSignHelpImage1ByNominal(selNominal));
        HelpImage2RawImage.GetComponent<RawImage>().texture   = TextureManager.GetTexture(SignCheckHelper.GetSignHelpImage2ByNominal(selNominal));
        SignCheckButtonRawImage.GetComponent<RawImage>().texture = TextureManager.GetTexture(SignCheckHelper.GetCameraImageByNominal(selNominal));

        this.ActionBetweenPosition.text = SignCheckHelper.GetActionBetweenPositionText(selNominal);

        this.MenuPanel.UpdateOrientation(ScreenOrientation.LandscapeLeft);
    }

    void Update()
    {
        // In Unity, Android's back button also reports itself as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.OnBackCall();
        }
    }

    public void OnBackCall()
    {
        // В зависимости от специфики устройства, 2-я ориентация иногда не работает. Переход на этот сценарий приводит к уму
        // Чтобы не трогать ручной контроллер ориентаций тут просто переходим на этот же сценарий, но в котором не устанавливаются ориентации
        SceneManager.LoadScene("PreRotateScreenScene");
    }

    public void OnCheckBanknoteSignCall()
    {
        if (this.NotShowToggle != null)
        {
            // The choice is stored as 1 or 0 under "NotShowSignHelp"; without a toggle, the
            // previously saved value stays unchanged.
            PlayerPrefs.SetInt("NotShowSignHelp", this.NotShowToggle.isOn ? 1 : 0);
        }

        this.OpenBanknoteSignCheck();
    }

    public void OpenBanknoteSignCheck()
    {
        // The orientation is set again just before loading, so the check scene opens in
        // landscape-left.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        SceneManager.LoadScene(SignCheckHelper.GetSignCheckSceneName());
    }
}
