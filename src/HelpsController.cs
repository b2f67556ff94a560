/*
 * Fills three help slides and an info text for a sign type, picking landscape or portrait artwork
 * from the orientation that SignInfoScreenImposer reports. The parameterless overload reads the
 * type from the shared TransferObject, so that object must be filled first; the typed overload
 * lets callers show any type. Textures come from TextureManager by resource path and the text from
 * StringResourcesHelper. Four sign types have cases, and each one sets the same three slides and
 * the text, differing only in the folder and the resource key.
 */
using UnityEngine;
using Assets.Resources.StringResources;
using Assets.Scripts;
using UnityEngine.UI;
using static Assets.Scripts.DataTransferer;

public class HelpsController : MonoBehaviour
{
    public GameObject Slide1;
    public GameObject Slide2;
    public GameObject Slide3;
    public GameObject InfoText;

    public SignInfoScreenImposer SignInfoScreenImposer;

    /// <summary>
    /// The selected type is read at call time, so calling this again after the selection or the
    /// orientation changes refreshes the slides.
    /// </summary>
    public void InitHelpImages()
    {
        this.InitHelpImages(TransferObject.SelectedSignType);
    }

    public void InitHelpImages(SignType signType)
    {
        // With NULL, the slides and text keep whatever they showed before. A type without a case
        // below behaves the same way.
        if (signType == SignType.NULL)
        {
            return;
        }

        switch (signType)
        {
            // Each path is built from an orientation folder ("horisontal" or "vertical"), then the
            // sign folder, then a file name ending in the slide number 1 to 3. For example,
            // LumenSign in portrait loads vertical/lumen/lumen2.png into Slide2.
            case SignType.LumenSign:
                if (IsLandscapeOrientation())
                {
                    // Every slide object must carry a RawImage; if GetComponent returns null, the
                    // texture assignment throws.
                    this.Slide1.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/horisontal/lumen/lumen1.png");
                    this.Slide2.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/horisontal/lumen/lumen2.png");
                    this.Slide3.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/horisontal/lumen/lumen3.png");
                }
                else
                {
                    this.Slide1.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/vertical/lumen/lumen1.png");
                    this.Slide2.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/vertical/lumen/lumen2.png");
                    this.Slide3.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/vertical/lumen/lumen3.png");
                }

                // The info text is the same in both orientations; only the images change.
                this.InfoText.GetComponent<Text>().text = StringResourcesHelper.GetResource(StringResources.LumenSignActionHelp);
                break;

            // Follows the same layout as the lumen case, using the loupe folder and the loupe
            // resource key.
            case SignType.LoupeSign:
                if (IsLandscapeOrientation())
                {
                    this.Slide1.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/horisontal/loupe/loupe1.png");
                    this.Slide2.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/horisontal/loupe/loupe2.png");
                    this.Slide3.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/horisontal/loupe/loupe3.png");
                }
                else
                {
                    this.Slide1.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/vertical/loupe/loupe1.png");
                    this.Slide2.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/vertical/loupe/loupe2.png");
                    this.Slide3.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/vertical/loupe/loupe3.png");
                }

                this.InfoText.GetComponent<Text>().text = StringResourcesHelper.GetResource(StringResources.LoupeSignActionHelp);
                break;

            // Follows the same layout, using the incline folder and the incline resource key.
            case SignType.InclineSign:
                if (IsLandscapeOrientation())
                {
                    this.Slide1.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/horisontal/incline/incline1.png");
                    this.Slide2.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/horisontal/incline/incline2.png");
                    this.Slide3.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/horisontal/incline/incline3.png");
                }
                else
                {
                    this.Slide1.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/vertical/incline/incline1.png");
                    this.Slide2.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/vertical/incline/incline2.png");
                    this.Slide3.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/vertical/incline/incline3.png");
                }

                this.InfoText.GetComponent<Text>().text = StringResourcesHelper.GetResource(StringResources.InclineSignActionHelp);
                break;

            // Follows the same layout, using the touch folder and the touch resource key.
            case SignType.TouchSign:
                if (IsLandscapeOrientation())
                {
                    this.Slide1.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/horisontal/touch/touch1.png");
                    this.Slide2.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/horisontal/touch/touch2.png");
                    this.Slide3.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/horisontal/touch/touch3.png");
                }
                else
                {
                    this.Slide1.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/vertical/touch/touch1.png");
                    this.Slide2.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/vertical/touch/touch2.png");
                    this.Slide3.GetComponent<RawImage>().texture = TextureManager.GetTexture("Image/UI/SignInfoScreen/Helps/vertical/touch/touch3.png");
                }

                this.InfoText.GetComponent<Text>().text = StringResourcesHelper.GetResource(StringResources.TouchSignActionHelp);
                break;

            case SignType.NULL:
            default:
                break;
        }
    }

    /// <summary>
    /// Landscape, LandscapeLeft and LandscapeRight count as landscape. Every other value, including
    /// portrait and auto-rotation, selects the vertical set. SignInfoScreenImposer must be
    /// assigned.
    /// </summary>
    private bool IsLandscapeOrientation()
    {
        return this.SignInfoScreenImposer.CurrentScreenOrientation == ScreenOrientation.Landscape ||
               this.SignInfoScreenImposer.CurrentScreenOrientation == ScreenOrientation.LandscapeLeft ||
               this.SignInfoScreenImposer.CurrentScreenOrientation == ScreenOrientation.LandscapeRight;
    }
}
