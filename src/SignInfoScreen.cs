/*
 * Shows one security sign of a banknote side and lets the user step through every sign stored for
 * that side. Start reads the chosen sign id from DataTransferer, loads the side's sign list and
 * banknote image from the database, then InitSign fills the texts, selection window and marks and
 * builds demonstration objects under BanknoteElements for the sign's type. Next and previous
 * buttons, and horizontal swipes that begin where the text info was pressed, write a neighbouring
 * id back into DataTransferer and call UpdateScreen, wrapping at both ends. The action button
 * switches from animator-driven demonstration to accelerometer-driven tilt, which Update copies
 * into the BanknoteTransformer every frame. Pivot, position and rotation are handed to
 * BanknoteSignChanger as last/new pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Resources;
using Assets.Scenes.SignInfoScreen;
using Assets.Scenes.SignInfoScreen.LumenSign;
using Assets.Scenes.SignInfoScreen.OVISign;
using Assets.Scripts;
using Assets.Scripts.Db;
using Assets.Scripts.Models;
using JetBrains.Annotations;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Color = UnityEngine.Color;
using Image = UnityEngine.UI.Image;
using Texture = UnityEngine.Texture;

public class SignInfoScreen : MonoBehaviour

{
    public GameObject Name;
    public GameObject Description;
    public GameObject DescriptionContent;

    public Canvas ContentCanvas;
    public Canvas SignPictureCanvas;
    public Canvas CanvasForSignMarks;

    public Image SignSelectionImage;
    public Image SignSelectionBackground;

    public GameObject TextTitle;
    public GameObject Helps;

    /// <summary>
    /// Set from PlayerPrefs in InitParameters on every screen update, so any value assigned in the
    /// inspector is overwritten.
    /// </summary>
    public bool Is3DModelMode;
    public bool IsSelectionMode;
    /// <summary>
    /// Forced to 3 by InitParameters and applied uniformly to all three axes in SetBanknoteScale.
    /// </summary>
    public float BanknotesScale;

    public GameObject CanvasImformation;

    /// <summary>
    /// Container under SignPictureCanvas that holds the demonstration objects built for the current
    /// sign type; emptied whenever the sign type changes.
    /// </summary>
    private Transform _banknoteElements;
    /// <summary>
    /// Id of the sign on display. It is re-read from DataTransferer.SignInfoObject on each update
    /// and used to find the neighbouring signs for next/previous.
    /// </summary>
    private long _signId;
    /// <summary>
    /// True while the accelerometer drives the banknote instead of its Animator; toggled only
    /// through ActivateAction and DeActivateAction.
    /// </summary>
    private bool _isActionActivated;

    /// <summary>
    /// Record of the displayed sign, picked from _allBanknoteSigns by id; it is null before the
    /// first InitSign and whenever the id is not found.
    /// </summary>
    private SignInfoResult _signInfo;
    private string _bnkSide;
    /// <summary>
    /// Mirrors whether the description panel's show animation was played last, so the next click
    /// plays the opposite one.
    /// </summary>
    private bool _isTextShowed;
    private BanknoteImage _bnkImage;
    public SignShowType CurrentSignShowType;

    /// <summary>
    /// Every sign of the same modification and side, loaded once in Start. Its order defines the
    /// next/previous sequence and the order of the sign marks.
    /// </summary>
    private List<SignInfoResult> _allBanknoteSigns;

    private BanknoteSignChanger _banknoteSignChanger;
    /// <summary>
    /// Name of the animation last started on SignPictureCanvas; the non-immediate path compares
    /// against it to avoid restarting the same clip.
    /// </summary>
    private string _currentSignShowAnimation;
    /// <summary>
    /// Set after the first help animation, so later activations play StopState instead of the slide
    /// animation.
    /// </summary>
    private bool _isAlreadyShowHelp;
    public BanknoteTransformer BanknoteTransformer;
    public InitColorBySignType UIColorChangeScript;
    public SignInfoModeSwitcher SignInfoModeSwitcher;
    /// <summary>
    /// True until the first InitSign completes; while true, the last pivot, position and rotation
    /// are set equal to the new ones, so no transition is animated.
    /// </summary>
    private bool isFirstInit = true;
    /// <summary>
    /// Screen position of the single touch that went down on the text info; swipes starting
    /// elsewhere are ignored. Before any touch it is (0,0).
    /// </summary>
    private Vector2 _startTouchOnTextInfo;
    /// <summary>
    /// Type of the sign shown before the current InitSign call; a change of type triggers a full
    /// rebuild of the demonstration objects.
    /// </summary>
    private SignType _lastSignType;

    void Start()

    {
        // Without a selected sign id nothing is initialised and no swipe handlers are registered.
        if (DataTransferer.SignInfoObject == null) return;
        
        // Must run before InitSign, which uses the changer and element container found here;
        // LoadSignsFromDb must also precede InitSign, because the sign is looked up in the loaded
        // list.
        InitElements();
        InitParameters();

        _signId = (long)DataTransferer.SignInfoObject;
        LoadSignsFromDb(_signId);
        InitSign(_signId);

        SimpleGesture.On4AxisSwipeLeft(OnLeftSwipe);


        SimpleGesture.On4AxisSwipeRight(OnRightSwipe);
    }

    /// <summary>
    /// A right swipe moves to the previous sign, but only when it began on the text info.
    /// </summary>
    private void OnRightSwipe(GestureInfoSwipe gestureInfoSwipe)
    {
        if (IsTouchOnTextInfo(gestureInfoSwipe.firstPosition))
        {
            OnPrevBntClick();
        }
    }

    private void OnLeftSwipe(GestureInfoSwipe gestureInfoSwipe)
    {
        if (IsTouchOnTextInfo(gestureInfoSwipe.firstPosition))
        {
            OnNextBntClick();
        }
    }

    /// <summary>
    /// True when the swipe started within less than 5 units of the recorded pointer-down point on
    /// both axes. For example, a pointer-down at (100,200) and a swipe start at (103,198) match; a
    /// swipe start at (105,200) does not.
    /// </summary>
    private bool IsTouchOnTextInfo(Vector2 position)
    {
        return (Math.Abs(_startTouchOnTextInfo.x - position.x) < 5)
               && (Math.Abs(_startTouchOnTextInfo.y - position.y) < 5);
    }

    /// <summary>
    /// Only records a start point when exactly one finger is on the screen; with more touches the
    /// previous point is kept.
    /// </summary>
    public void OnTextInfoPointerDown()
    {
        if (Input.touchCount == 1)
        {
            _startTouchOnTextInfo = Input.GetTouch(0).position;
        }
    }


    private void InitElements()
    {
        _banknoteElements = SignPictureCanvas.transform.Find("BanknoteElements");
        _banknoteSignChanger = ContentCanvas.GetComponent<BanknoteSignChanger>();
    }

    /// <summary>
    /// The modification id groups the signs that belong to one banknote. Together with the side
    /// from DataTransferer, it selects both the sign list and the banknote image. The current id is
    /// passed as well.
    /// </summary>
    private void LoadSignsFromDb(long signId)
    {
        var signModificationId = SignDbHelper.GetSignModificationId(signId);
        _bnkSide = DataTransferer.TransferObject.Side;
        _allBanknoteSigns = SignDbHelper.GetSignInfoItemsForBnkByType(signModificationId, _bnkSide, signId);
        _bnkImage = BanknoteDbHelper.GetBanknoteImage(signModificationId, _bnkSide);
    }

    /// <summary>
    /// Removes the previous marks and adds one mark per sign in list order. The current sign gets
    /// its type colour and every other sign gets the same fixed colour. Destroy only takes effect
    /// later in the frame, so childCount stays constant while the loop walks it by index.
    /// </summary>
    private void CreateSignMarks()
    {
        for (int i = 0; i < CanvasForSignMarks.transform.childCount; i++)
            Destroy(CanvasForSignMarks.transform.GetChild(i).gameObject);
        foreach (var sign in _allBanknoteSigns)
        {
            var markPrefab = (GameObject)Instantiate(Resources.Load("Prefabs/Button [Sign mark]"),
                CanvasForSignMarks.transform);
            markPrefab.transform.SetParent(CanvasForSignMarks.transform, false);
            if (sign.sign_id == _signId)
            {
                markPrefab.GetComponent<RawImage>().color = AppResources.GetColorBySignType(sign.SignType);
            }
            else
                markPrefab.GetComponent<RawImage>().color = new Color32(96, 125, 139, 255);
        }
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so both the selection frame and the 3D mode
    /// are off until the user turns them on.
    /// </summary>
    private void InitParameters()
    {
        var ramkaToggle = PlayerPrefs.GetInt("RamkaToggle");
        var reliefValToggle = PlayerPrefs.GetInt("ReliefToggle");

        BanknotesScale = 3;
        IsSelectionMode = ramkaToggle == 1;
        Is3DModelMode = reliefValToggle == 1;
    }

    /// <summary>
    /// Re-reads the settings and the selected id but keeps the sign list loaded in Start, so the
    /// new id must belong to the same banknote side.
    /// </summary>
    internal void UpdateScreen()
    {
        InitParameters();
        _signId = (long)DataTransferer.SignInfoObject;
        InitSign(_signId);
    }

    void Update()
    {
        // On Android the back button arrives as KeyCode.Escape, so this also handles the hardware
        // back key.
        if (Input.GetKeyDown(KeyCode.Escape)) OnBackCall();

        if (_isActionActivated)
        {
            var inputModel = gameObject.GetComponent<AccelerometerInput>();
            var banknoteModel = SignPictureCanvas.GetComponent<BanknoteTransformer>();

            // The averaged accelerometer angles drive the banknote directly while the Animator is
            // disabled by ActivateAction.
            banknoteModel.RotationX = inputModel.AveregeRotX;
            banknoteModel.RotationY = inputModel.AveregeRotY;
            banknoteModel.RotationZ = 0;

            // Maps the averaged Z reading to a 0..1 lumen value: negative values give 0, values
            // above 0.7 give 1, and values in between scale linearly, so 0.35 gives 0.5.
            banknoteModel.LumenValue = inputModel.AveregeZ < 0
                ? 0
                : inputModel.AveregeZ > 0.7f ? 1 : inputModel.AveregeZ / 0.7f;

            // Inside this block _isActionActivated is already true, so the image is static exactly
            // when the show type is neither 3D model mode.
            SignPictureCanvas.GetComponent<BanknoteTransformer>().IsImageStatic = _isActionActivated &&
                                                                                  CurrentSignShowType !=
                                                                                  SignShowType.Model3DMode &&
                                                                                  CurrentSignShowType !=
                                                                                  SignShowType.Model3DModeLong;
        }
    }


    public void OnBackCall()
    {
        SceneManager.LoadScene("AllSignsScreen");
    }


    /// <summary>
    /// Applies one sign to the screen. It updates the colours and texts, sets the banknote texture,
    /// scale, marks, frame and selection window, rebuilds or updates the type's demonstration
    /// objects, then passes the pivot and position to the changer and starts the show animation.
    /// </summary>
    public void InitSign(long signId)

    {
        // Captured before _signInfo is replaced. On the first call _signInfo is null, so the last
        // type is (SignType)0. An unknown id returns after _signInfo has been set to null.
        _lastSignType = (SignType)(_signInfo?.sign_type_id ?? 0);
        _signInfo = _allBanknoteSigns.FirstOrDefault(s => s.sign_id == signId);
        if (_signInfo == null)
            return;
        var currentSignType = (SignType)_signInfo.sign_type_id;

        // The colour scripts read the selected type from DataTransferer, so it must be stored
        // before they update.
        DataTransferer.TransferObject.SelectedSignType = currentSignType;
        UIColorChangeScript.UpdateColors();
        SignInfoModeSwitcher.UpdateColors();

        Name.GetComponent<Text>().text = _signInfo.sign_name;
        Description.GetComponent<Text>().text = _signInfo.sign_description;
        TextTitle.GetComponent<Text>().text = SignTypeConverters.GetSignTypeDescription(currentSignType);

        var bgBanknote = SignPictureCanvas.transform.Find("RawImage [Banknote]").GetComponent<RawImage>();
        var texture = TextureManager.GetTexture(_bnkImage.ImagePath);

        bgBanknote.texture = texture;

        SetBanknoteScale();
        CreateSignMarks();
        ChangeBanknoteRamkaConfig(true);
        SetBanknoteWindow();
        // A missing show type falls back to value 0.
        CurrentSignShowType = (SignShowType)(_signInfo.sign_show_type ?? 0);


        // Builders for loupe, incline and lumen create objects for all matching signs of the side
        // at once, so switching between signs of the same type reuses them. Only the loupe and
        // touch sign need per-sign updates, which find the existing clones by name.
        if (_lastSignType != currentSignType)
        {
            ClearElements(_banknoteElements);
            switch (currentSignType)
            {
                case SignType.LoupeSign:
                    InitLoupeSigns();
                    break;
                case SignType.InclineSign:
                    InitInclineSigns();
                    break;
                case SignType.LumenSign:
                    InitLumenSigns();
                    break;
                case SignType.TouchSign:
                    InitTouchSign();
                    break;
            }
        }
        else if (currentSignType == SignType.LoupeSign)
        {
            UpdateLoupePosition();
        }
        else if (currentSignType == SignType.TouchSign)
        {
            UpdateTouchSign();
        }


        // Position must be handed to the changer before the animation call, which may also set or
        // clear the rotation pair.
        ChangeSignPictureCanvasPosition();
        ChangeSignPictureCanvasAnimation(false);


        // Restarted on every sign change; isFirstInit is cleared only afterwards, so all helpers
        // above still treat the first call as initial.
        ContentCanvas.GetComponent<Animator>().Play("ChangeSign");
        isFirstInit = false;
    }

    /// <summary>
    /// Maps the current show type to an Animator state. Types not listed start no animation. The
    /// touch sign always restarts from the beginning regardless of isImmediately.
    /// </summary>
    private void ChangeSignPictureCanvasAnimation(bool isImmediately)
    {
        switch (CurrentSignShowType)
        {
            case SignShowType.LoupeMode:
                ChangeSignPictureCanvasAnimation("SignInfo Stopped", isImmediately);
                break;
            case SignShowType.OVIMode:
                ChangeSignPictureCanvasAnimation("SignInfo OVI Demonstration", isImmediately);
                break;
            case SignShowType.OVMI1DMode:
            case SignShowType.SecurityThread1DMode:
            case SignShowType.SecurityThread1DModeWithImage:
                ChangeSignPictureCanvasAnimation("SignInfo RotateX", isImmediately);
                break;
            case SignShowType.KippMode:
                // A null rotate angle compares as not greater than 1, so the left variant is
                // chosen; for example, an angle of 90 selects the right variant.
                ChangeSignPictureCanvasAnimation(
                    _signInfo.sign_view_rotate_angle > 1
                        ? "SignInfo KippDemonstrationToRight"
                        : "SignInfo KippDemonstrationToLeft", isImmediately);
                break;
            case SignShowType.OVMI2DMode:
            case SignShowType.SecurityThread2DMode:
            case SignShowType.SecurityThread2DModeWithImage:
                ChangeSignPictureCanvasAnimation("SignInfo RotateXY", isImmediately);
                break;
            case SignShowType.WatermarkMode:
            case SignShowType.PerforationMode:
                ChangeSignPictureCanvasAnimation("SignInfo Lumen", isImmediately);
                break;
            case SignShowType.Model3DModeLong:
                ChangeSignPictureCanvasAnimation("SignInfo RotateXAndMove", isImmediately);
                break;
            case SignShowType.Model3DMode:
                ChangeSignPictureCanvasAnimation("SignInfo RotateX", isImmediately);
                break;
            case SignShowType.TouchSign:
                ChangeSignPictureCanvasAnimationImmediately("SignInfo TouchSignShow");
                break;
        }
    }

    /// <summary>
    /// Same type as before only stops the help animation. Otherwise the help images are prepared
    /// unless the HelpsDiasbled preference equals 1.
    /// </summary>
    private void InitHelpImages(SignType lastSignType, SignType currentSignType)
    {
        if (lastSignType == currentSignType)
        {
            Helps.GetComponent<Animator>().Play("StopState");
            return;
        }

        var isDisabled = PlayerPrefs.GetInt("HelpsDiasbled");
        if (isDisabled == 1) return;
        Helps.GetComponent<HelpsController>().InitHelpImages(currentSignType);
    }

    /// <summary>
    /// Incline, lumen and loupe signs use the slide variant with reverse. After the first time,
    /// StopState is played instead, and the animation always restarts at time 0 on all layers.
    /// </summary>
    private void HelpAnimation(SignType currentSignType)
    {
        var animName = (currentSignType == SignType.InclineSign || currentSignType == SignType.LumenSign ||
                        currentSignType == SignType.LoupeSign)
            ? "HelpAnimation3SlideWithReverce"
            : "HelpAnimation3Slide";
        if (_isAlreadyShowHelp) animName = "StopState";

        _isAlreadyShowHelp = true;

        InitHelpImages(_lastSignType, currentSignType);
        Helps.GetComponent<Animator>().Play(animName, -1, 0);
    }

    /// <summary>
    /// Repositions the existing loupe clone for a new sign of the same type. It uses the same
    /// 25-unit inset as InitLoupeSigns, and only finds the clone if InitLoupeSigns created it
    /// earlier.
    /// </summary>
    private void UpdateLoupePosition()
    {
        var canvasForLoupe = SignPictureCanvas.transform.Find("BanknoteElements").Find("Canvas [Loupe](Clone)");
        var loupeScript = canvasForLoupe.gameObject.GetComponent<LoupeScript>();
        // The loupe is kept 25 units inside the selection rectangle: with offsetMin (200,100) and
        // a 400x300 rect, the bottom-left limit is (225,125) and the top-right limit is (575,375).
        loupeScript.CoordsBl = SignSelectionImage.rectTransform.offsetMin + new Vector2(25, 25);
        loupeScript.CoordsTr = SignSelectionImage.rectTransform.offsetMin +
                               new Vector2(SignSelectionImage.rectTransform.rect.width,
                                   SignSelectionImage.rectTransform.rect.height) -
                               new Vector2(25, 25);

        loupeScript.CenterLoupe();
        loupeScript.SignPictureScale = SignPictureCanvas.transform.localScale;

        var scaledBanknote = canvasForLoupe.transform.Find("Canvas").Find("Canvas [ScaledBanknote]");
        scaledBanknote.localScale = _signInfo.GetLoupeScale();
    }

    /// <summary>
    /// Gives the changer a transition from the canvas's current pivot and position to the sign's
    /// pivot; the new position is the current one with z set to 0.
    /// </summary>
    private void ChangeSignPictureCanvasPosition()
    {
        var newPivot = GetSignPictureCanvasPivot();

        if (!isFirstInit)
            _banknoteSignChanger.LastPivot = new Vector2(SignPictureCanvas.GetComponent<RectTransform>().pivot.x,
                SignPictureCanvas.GetComponent<RectTransform>().pivot.y);
        else
            _banknoteSignChanger.LastPivot = newPivot;

        _banknoteSignChanger.NewPivot = newPivot;

        var newPosition = new Vector3(SignPictureCanvas.transform.localPosition.x,
            SignPictureCanvas.transform.localPosition.y, 0);
        if (!isFirstInit)
            _banknoteSignChanger.LastPosition = SignPictureCanvas.transform.localPosition;
        else
            _banknoteSignChanger.LastPosition = newPosition;

        _banknoteSignChanger.NewPosition = newPosition;
    }

    /// <summary>
    /// The sign's view angle (0 when missing) becomes a Z rotation. It is also stored as the
    /// transformer's starting Z angle; on the first init the last rotation equals the new one, so
    /// nothing turns.
    /// </summary>
    private void ChangeSignPictureCanvasRotation()
    {
        var rotation = _signInfo.sign_view_rotate_angle ?? 0;
        BanknoteTransformer.StartRotZAngle = rotation;
        var newRotation = new Quaternion() { eulerAngles = new Vector3(0, 0, rotation) };

        var lastRotation = SignPictureCanvas.GetComponent<RectTransform>().localRotation;


        if (isFirstInit)
            _banknoteSignChanger.LastRotation = newRotation;
        else
            _banknoteSignChanger.LastRotation = lastRotation;

        _banknoteSignChanger.NewRotation = newRotation;
    }

    /// <summary>
    /// The stored y bounds map to the canvas's horizontal axis and the x bounds to its vertical
    /// axis, the same as in SetBanknoteWindow. When a range spans the whole 0..1 (within 0.0001),
    /// the single point sign_y or sign_x is used instead of the midpoint; for example, min 0.2 and
    /// max 0.6 give 0.4.
    /// </summary>
    private Vector2 GetSignPictureCanvasPivot()
    {
        var y = Math.Abs(1 - _signInfo.sign_max_y) < 0.0001 && Math.Abs(_signInfo.sign_min_y) < 0.0001
            ? _signInfo.sign_y
            : (_signInfo.sign_max_y + _signInfo.sign_min_y) / 2f;
        var x = Math.Abs(1 - _signInfo.sign_max_x) < 0.0001 && Math.Abs(_signInfo.sign_min_x) < 0.0001
            ? _signInfo.sign_x
            : (_signInfo.sign_max_x + _signInfo.sign_min_x) / 2f;
        // For show type 14, the pivot comes from the first resource rather than from the bounds.
        return _signInfo.sign_show_type == 14
            ? _signInfo.sign_res1.GetPivot()
            : new Vector2(y, x);
    }

    /// <summary>
    /// When the same clip is already running, it is not restarted and both rotations are cleared,
    /// so the changer applies no rotation for this sign.
    /// </summary>
    private void ChangeSignPictureCanvasAnimation(string animName, bool isImmediately)
    {
        if (isImmediately)
        {
            ChangeSignPictureCanvasAnimationImmediately(animName);
            return;
        }
        var anim = SignPictureCanvas.GetComponent<Animator>();
        if (_currentSignShowAnimation == animName)
        {
            _banknoteSignChanger.LastRotation = null;
            _banknoteSignChanger.NewRotation = null;
            return;
        }

        ChangeSignPictureCanvasRotation();
        _currentSignShowAnimation = animName;
        anim.Play(animName);

    }

    /// <summary>
    /// Always sets the rotation pair and restarts the clip from its start on all layers, even when
    /// it is already playing.
    /// </summary>
    private void ChangeSignPictureCanvasAnimationImmediately(string animName)
    {
        var anim = SignPictureCanvas.GetComponent<Animator>();
        
        ChangeSignPictureCanvasRotation();
        _currentSignShowAnimation = animName;
        anim.Play(animName, -1, 0);
    }

    /// <summary>
    /// All incline sub-kinds are built together, so any incline sign of the side can be shown
    /// without rebuilding.
    /// </summary>
    private void InitInclineSigns()
    {
        InitKippSigns();
        InitOviSigns();
        InitSecurityThread();
        InitOvmiSigns();
    }

    /// <summary>
    /// Turns the sign's fractional bounds into offsets of the selection image. With a canvas width
    /// of 1000, sign_min_y 0.2 and sign_max_y 0.6, offsetMin.x is 200 and offsetMax.x is -400, so
    /// the frame spans 200..600.
    /// </summary>
    private void SetBanknoteWindow()
    {
        var rectT = SignPictureCanvas.GetComponent<RectTransform>();

        var xMin = rectT.rect.size.x * _signInfo.sign_min_y;
        var xMax = rectT.rect.size.x - rectT.rect.size.x * _signInfo.sign_max_y;

        var yMin = rectT.rect.size.y * _signInfo.sign_min_x;
        var yMax = rectT.rect.size.y - rectT.rect.size.y * _signInfo.sign_max_x;

        SignSelectionImage.GetComponent<RectTransform>().offsetMin = new Vector2(xMin, yMin);
        SignSelectionImage.GetComponent<RectTransform>().offsetMax = new Vector2(-xMax, -yMax);
        var selectionRectT = SignSelectionImage.GetComponent<RectTransform>();

        var banknoteModel = SignPictureCanvas.GetComponent<BanknoteTransformer>();


        // The transformer's horizontal movement range uses the same y bounds as the frame.
        banknoteModel.MoveXMinValue = _signInfo.sign_min_y;
        banknoteModel.MoveXMaxValue = _signInfo.sign_max_y;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the child count does not shrink while this
    /// loop walks it by index.
    /// </summary>
    public void ClearElements(Transform gameOgjectTransform)
    {
        for (int i = 0; i < gameOgjectTransform.transform.childCount; i++)
            Destroy(gameOgjectTransform.transform.GetChild(i).gameObject);
    }

    /// <summary>
    /// Builds one loupe canvas showing a scaled copy of the banknote. Every sign with show type 5
    /// contributes an overlay image for each of its non-null resources.
    /// </summary>
    private void InitLoupeSigns()
    {
        var canvasForLoupe = (GameObject)Instantiate(Resources.Load("Prefabs/Sign/Canvas [Loupe]"), _banknoteElements);
        canvasForLoupe.transform.SetParent(_banknoteElements, false);        


        var loupeScript = canvasForLoupe.gameObject.GetComponent<LoupeScript>();
        loupeScript.CoordsBl = SignSelectionImage.rectTransform.offsetMin + new Vector2(25, 25);
        loupeScript.CoordsTr = SignSelectionImage.rectTransform.offsetMin +
                               new Vector2(SignSelectionImage.rectTransform.rect.width,
                                   SignSelectionImage.rectTransform.rect.height) -
                               new Vector2(25, 25);

        loupeScript.CenterLoupe();
        loupeScript.SignPictureScale = SignPictureCanvas.transform.localScale;
        // The loupe moves by itself only while the accelerometer action is off.
        loupeScript.IsAutoMove = !_isActionActivated;

        var scaledBanknote = canvasForLoupe.transform.Find("Canvas").Find("Canvas [ScaledBanknote]");
        var rawImageBanknote = scaledBanknote.Find("RawImage [Banknote]");
        scaledBanknote.localScale = _signInfo.GetLoupeScale();


        rawImageBanknote.GetComponent<RawImage>().texture = TextureManager.GetTexture(_bnkImage.ImagePath);

        var signsFor2DpiPrint = _allBanknoteSigns.Where(o => o.sign_show_type == 5);
        foreach (var sign in signsFor2DpiPrint)
        {
            var notNullSignResources = sign.NotNullSignResources;
            foreach (var signResource in notNullSignResources)
            {
                GameObject rawImageObject = new GameObject("hightDpiImage");
                var rawImage = rawImageObject.AddComponent<RawImage>();

                SetRawImageParameters(rawImage, signResource);

                rawImageObject.transform.SetParent(rawImageBanknote, false);
            }
        }
    }

    /// <summary>
    /// Creates one prefab per sign with show type 6. The first resource fills the Y image, the
    /// second the X image, and the view angle (0 when missing) is passed on.
    /// </summary>
    private void InitKippSigns()
    {
        var signsKipp = _allBanknoteSigns.Where(o => o.sign_show_type == 6);
        foreach (var sign in signsKipp)
        {
            var kippImageItemPrefab = (GameObject)Instantiate(Resources.Load("Prefabs/Sign/KippSign"),
                _banknoteElements);
            kippImageItemPrefab.transform.SetParent(_banknoteElements, false);
            var banknoteTransformer = SignPictureCanvas.GetComponent<BanknoteTransformer>();
            var kippDemonstration =
                kippImageItemPrefab.GetComponent<Assets.Scenes.SignInfoScreen.KippSign.KippDemonstration>();

            kippDemonstration.BanknoteTransformer = banknoteTransformer;

            var kippRawImageY = kippDemonstration.KippRawImageY;
            var kippRawImageX = kippDemonstration.KippRawImageX;


            SetRawImageParameters(kippRawImageY, sign.sign_res1);
            SetRawImageParameters(kippRawImageX, sign.sign_res2);

            kippDemonstration.RoationZAngle = sign.sign_view_rotate_angle ?? 0;
        }
    }

    /// <summary>
    /// One prefab per sign with show type 7: the first resource becomes the top image and the
    /// second the bottom image.
    /// </summary>
    private void InitOviSigns()
    {
        var signsOvi = _allBanknoteSigns.Where(o => o.sign_show_type == 7);
        foreach (var sign in signsOvi)
        {
            var oviImageItemPrefab = (GameObject)Instantiate(Resources.Load("Prefabs/Sign/OVISign"),
                _banknoteElements);
            oviImageItemPrefab.transform.SetParent(_banknoteElements, false);
            var banknoteTransformer = SignPictureCanvas.GetComponent<BanknoteTransformer>();
            var oviDemonstration = oviImageItemPrefab.GetComponent<OVIDemonstration>();

            oviDemonstration.BanknoteTransformer = banknoteTransformer;


            var oviRawImageTop = oviDemonstration.OVIRawImageTop;
            SetRawImageParameters(oviRawImageTop, sign.sign_res1);

            var oviRawImageBottom = oviDemonstration.OVIRawImageBottom;
            SetRawImageParameters(oviRawImageBottom, sign.sign_res2);
        }
    }

    /// <summary>
    /// Show types 10 to 13 share one prefab. Resources 1 to 4 fill the background, mask and two
    /// sets, and the fifth resource is applied only for the two WithImage show types.
    /// </summary>
    private void InitSecurityThread()
    {
        var signSecurityThreads = _allBanknoteSigns.Where(o => o.sign_show_type == 12 ||
                                                               o.sign_show_type == 13 ||
                                                               o.sign_show_type == 10 ||
                                                               o.sign_show_type == 11);
        foreach (var signSecurityThread in signSecurityThreads)
        {
            var securityThreadPrefab =
                (GameObject)Instantiate(Resources.Load("Prefabs/Sign/SecurityThread"), _banknoteElements);
            securityThreadPrefab.transform.SetParent(_banknoteElements, false);
            var banknoteTransformer = SignPictureCanvas.GetComponent<BanknoteTransformer>();
            var securityThreadDemonstration =
                securityThreadPrefab.GetComponent<Assets.Scenes.SignInfoScreen.SecurityThread.SecurityThreadDemonstration>();

            securityThreadDemonstration.BanknoteTransformer = banknoteTransformer;
            securityThreadDemonstration.SignShowType = (SignShowType)(long)signSecurityThread.sign_show_type;
            securityThreadDemonstration.Set1SignResource = signSecurityThread.sign_res3;
            securityThreadDemonstration.Set2SignResource = signSecurityThread.sign_res4;

            SetRawImageParameters(securityThreadDemonstration.BgRawImage, signSecurityThread.sign_res1);
            SetRawImageParameters(securityThreadDemonstration.MaskRawImage, signSecurityThread.sign_res2);
            SetRawImageParameters(securityThreadDemonstration.Set1RawImage, signSecurityThread.sign_res3);
            SetRawImageParameters(securityThreadDemonstration.Set2RawImage, signSecurityThread.sign_res4);
            if (securityThreadDemonstration.SignShowType == SignShowType.SecurityThread1DModeWithImage ||
                securityThreadDemonstration.SignShowType == SignShowType.SecurityThread2DModeWithImage)
                SetRawImageParameters(securityThreadDemonstration.Set3RawImage, signSecurityThread.sign_res5);
        }
    }

    /// <summary>
    /// Show types 8 and 9 share one prefab. Resource 4 is the mask for both the background and
    /// glossy materials, resource 3 is also the glossy main texture, and resource 5 is the glossy
    /// alpha texture and mask resource.
    /// </summary>
    private void InitOvmiSigns()
    {
        var signsOvmi = _allBanknoteSigns.Where(o => o.sign_show_type == 8 || o.sign_show_type == 9);
        foreach (var sign in signsOvmi)
        {
            var ovmiImageItemPrefab = (GameObject)Instantiate(Resources.Load("Prefabs/Sign/OVMISign"),
                _banknoteElements);
            ovmiImageItemPrefab.transform.SetParent(_banknoteElements, false);
            var banknoteTransformer = SignPictureCanvas.GetComponent<BanknoteTransformer>();
            var ovmiDemonstration = ovmiImageItemPrefab.GetComponent<Assets.Scenes.SignInfoScreen.OVMISign.OVMIDemonstration>();

            ovmiDemonstration.BanknoteTransformer = banknoteTransformer;
            ovmiDemonstration.SignShowType = (SignShowType)(long)sign.sign_show_type;
            SetRawImageParameters(ovmiDemonstration.EmptyBackgroundRawImage, sign.sign_res1);
            SetRawImageParameters(ovmiDemonstration.BackgroundOVMIRawImage, sign.sign_res2);
            SetRawImageParameters(ovmiDemonstration.GlossyOVMIRawImage, sign.sign_res3);
            ovmiDemonstration.BackgroundOVMIRawImage.material.SetTexture("_MaskTex",
                TextureManager.GetTexture(sign.sign_res4.res_path));

            ovmiDemonstration.GlossyOVMIRawImage.material.SetTexture("_MainTex",
                TextureManager.GetTexture(sign.sign_res3.res_path));
            ovmiDemonstration.GlossyOVMIRawImage.material.SetTexture("_MaskTex",
                TextureManager.GetTexture(sign.sign_res4.res_path));
            ovmiDemonstration.GlossyOVMIRawImage.material.SetTexture("_AlphaTex",
                TextureManager.GetTexture(sign.sign_res5.res_path));

            ovmiDemonstration.GlossyMaskSignResource = sign.sign_res5;
        }
    }

    /// <summary>
    /// Builds a single lumen prefab for all signs of show type 3 or 4. It uses the banknote's back
    /// image and empties the prefab's preset image containers before filling them.
    /// </summary>
    private void InitLumenSigns()
    {
        var banknoteTransformer = SignPictureCanvas.GetComponent<BanknoteTransformer>();
        var lumenSigns = _allBanknoteSigns.Where(o => o.sign_show_type == 3 || o.sign_show_type == 4);
        var signLumen = (GameObject)Instantiate(Resources.Load("Prefabs/Sign/LumenSign"),
            _banknoteElements);
        var lumenDemonstration = signLumen.GetComponent<LumenDemonstration>();
        lumenDemonstration.BanknoteTransformer = banknoteTransformer;

        lumenDemonstration.BackBanknote.texture = TextureManager.GetTexture(_bnkImage.BackImagePath);
        ClearElements(lumenDemonstration.BackImages.transform);
        ClearElements(lumenDemonstration.FrontImages.transform);


        foreach (var sign in lumenSigns)
        {
            var notNullSignResources = sign.NotNullSignResources;
            // Resources with a negative layer go behind the banknote, and those with layer 0 or
            // above go in front.
            var backSignResources = notNullSignResources.Where(o => o.GetLayer() < 0).ToList();
            var frontSignResources = notNullSignResources.Where(o => o.GetLayer() >= 0).ToList();

            AddRawImagesToGameObject(lumenDemonstration.BackImages,
                backSignResources, true);
            AddRawImagesToGameObject(lumenDemonstration.FrontImages,
                frontSignResources, true);
        }
    }

    /// <summary>
    /// Each sign of show type 1 or 2 loads a model from its first resource path and places it using
    /// that resource's position, scale and rotation. Every mesh material gets the second resource's
    /// texture and a light grey tint.
    /// </summary>
    private void Init3DModelSigns()
    {
        var signs3DModel = _allBanknoteSigns.Where(o => o.sign_show_type == 1 || o.sign_show_type == 2);
        var canvasFor3DSigns =
            (GameObject)Instantiate(Resources.Load("Prefabs/Sign/3DModelSigns"), _banknoteElements);
        ClearElements(canvasFor3DSigns.transform);
        foreach (var sign in signs3DModel)
        {
            var objLoad3DModels = Resources.Load(sign.sign_res1.res_path);
            var banknote3DModel = (GameObject)Instantiate(objLoad3DModels);
            banknote3DModel.AddComponent<RectTransform>();
            banknote3DModel.transform.SetParent(canvasFor3DSigns.transform, false);
            banknote3DModel.transform.localPosition = sign.sign_res1.GetPosition();
            banknote3DModel.GetComponent<RectTransform>().localScale = sign.sign_res1.GetScale();
            banknote3DModel.GetComponent<RectTransform>().localRotation = sign.sign_res1.GetRotation();

            foreach (var mat in banknote3DModel.GetComponent<MeshRenderer>().materials)
            {
                mat.mainTexture = TextureManager.GetTexture(sign.sign_res2.res_path);
                mat.color = new Color(0.874F, 0.874F, 0.874F, 1f);
            }
        }
    }

    /// <summary>
    /// The prefab is anchored at the sign's pivot point so it sits on the sign. The hand moves
    /// horizontally only when the sign is wider than it is tall; equal sizes give vertical
    /// movement.
    /// </summary>
    private void InitTouchSign()
    {
        var touchSignPrefab = (GameObject)Instantiate(Resources.Load("Prefabs/Sign/TouchSign"),
            _banknoteElements);

        var touchSignDemonstration = touchSignPrefab.GetComponent<TouchSignDemonstration>();
        var banknoteTransformer = SignPictureCanvas.GetComponent<BanknoteTransformer>();
        touchSignDemonstration.BanknoteTransformer = banknoteTransformer;

        touchSignPrefab.GetComponent<RectTransform>().anchorMin = GetSignPictureCanvasPivot();
        touchSignPrefab.GetComponent<RectTransform>().anchorMax = GetSignPictureCanvasPivot();
        
        var rawImage = touchSignPrefab.transform.Find("Image").Find("RawImage").GetComponent<RawImage>();
        rawImage.texture = TextureManager.GetTexture(_signInfo.sign_res1.res_path);

        touchSignDemonstration.HandMoveHorisontal = _signInfo.SignWidth > _signInfo.SignHeight;
    }

    /// <summary>
    /// Same settings as InitTouchSign, applied to the clone that InitTouchSign created for an
    /// earlier sign of the same type.
    /// </summary>
    private void UpdateTouchSign()
    {
        var touchSignPrefab = SignPictureCanvas.transform.Find("BanknoteElements").Find("TouchSign(Clone)");
        touchSignPrefab.GetComponent<RectTransform>().anchorMin = GetSignPictureCanvasPivot();
        touchSignPrefab.GetComponent<RectTransform>().anchorMax = GetSignPictureCanvasPivot();

        var rawImage = touchSignPrefab.transform.Find("Image").Find("RawImage").GetComponent<RawImage>();
        rawImage.texture = TextureManager.GetTexture(_signInfo.sign_res1.res_path);

        var touchSignDemonstration =
            touchSignPrefab.GetComponent<TouchSignDemonstration>();
        touchSignDemonstration.HandMoveHorisontal = _signInfo.SignWidth > _signInfo.SignHeight;
    }

    /// <summary>
    /// Each resource gets its own RawImage child. With isTransparent, alpha is set to 0 first;
    /// SetRawImageParameters does not touch the colour, so the image stays invisible until
    /// something else changes its alpha.
    /// </summary>
    private void AddRawImagesToGameObject(GameObject gameObject, List<SignResource> notNullSignResources,
        bool isTransparent)
    {
        foreach (var signResource in notNullSignResources)
        {
            var gameObjectCanvasImage = new GameObject("rawImage");
            var canvasImage = gameObjectCanvasImage.AddComponent<RawImage>();
            if (isTransparent)
            {
                canvasImage.color = new Color(canvasImage.color.r, canvasImage.color.g, canvasImage.color.b, 0);
            }

            SetRawImageParameters(canvasImage, signResource);
            gameObjectCanvasImage.transform.SetParent(gameObject.transform, false);
        }
    }

    /// <summary>
    /// Applies a resource's texture, local position, size and scale to the image; the texture is
    /// fetched through TextureManager by path.
    /// </summary>
    private void SetRawImageParameters(RawImage rawImage, SignResource signResource)
    {
        rawImage.texture = TextureManager.GetTexture(signResource.res_path);
        rawImage.transform.localPosition = signResource.GetPosition();
        rawImage.rectTransform.sizeDelta = signResource.GetSize();
        rawImage.rectTransform.localScale = signResource.GetScale();
    }

    private void SetBanknoteScale()
    {
        SignPictureCanvas.GetComponent<RectTransform>().localScale =
            new Vector3(BanknotesScale, BanknotesScale, BanknotesScale);
    }

    /// <summary>
    /// Frame and background are shown only when the selection mode setting is on and the caller
    /// asks for it.
    /// </summary>
    private void ChangeBanknoteRamkaConfig(bool isActive)
    {
        SignSelectionImage.gameObject.SetActive(IsSelectionMode && isActive);
        SignSelectionBackground.gameObject.SetActive(IsSelectionMode && isActive);
    }

    /// <summary>
    /// Finds the current id in the list and stores the following id, wrapping from the last sign to
    /// the first. If the id is not found, the stored id is unchanged and the same sign is
    /// reapplied.
    /// </summary>
    public void OnNextBntClick()
    {
        if (_allBanknoteSigns == null) return;
        for (int i = 0; i < _allBanknoteSigns.Count; i++)
        {
            long id = _allBanknoteSigns[i].sign_id;
            if (id == _signId)
            {
                if (i == _allBanknoteSigns.Count - 1)
                {
                    DataTransferer.SignInfoObject = _allBanknoteSigns[0].sign_id;
                }
                else
                {
                    DataTransferer.SignInfoObject = _allBanknoteSigns[i + 1].sign_id;
                }

                break;
            }
        }

        // The action and description states are passed through DataTransferer along with the new
        // id.
        DataTransferer.IsActionActivated = _isActionActivated;
        DataTransferer.IsDescriptionActivated = _isTextShowed;

        UpdateScreen();
        UpdateAccelerometer();
    }

    /// <summary>
    /// Resets the accelerometer's reference values after a sign change when the component is
    /// present.
    /// </summary>
    private void UpdateAccelerometer()
    {
        var accelerometerInput = gameObject.GetComponent<AccelerometerInput>();
        if (accelerometerInput == null) return;
        accelerometerInput.InitStartValue();
    }

    /// <summary>
    /// Mirror of OnNextBntClick: stores the preceding id, wrapping from the first sign to the last.
    /// </summary>
    public void OnPrevBntClick()
    {
        if (_allBanknoteSigns == null) return;
        for (int i = 0; i < _allBanknoteSigns.Count; i++)
        {
            long id = _allBanknoteSigns[i].sign_id;
            if (id == _signId)
            {
                if (i == 0)
                {
                    DataTransferer.SignInfoObject = _allBanknoteSigns[_allBanknoteSigns.Count - 1].sign_id;
                }
                else
                {
                    DataTransferer.SignInfoObject = _allBanknoteSigns[i - 1].sign_id;
                }

                break;
            }
        }

        DataTransferer.IsActionActivated = _isActionActivated;
        DataTransferer.IsDescriptionActivated = _isTextShowed;
        UpdateScreen();
        UpdateAccelerometer();
    }

    /// <summary>
    /// Toggles the description panel with its show or hide animation and switches the description
    /// button's icon and label between the highlight colour and the plain colour.
    /// </summary>
    public void OnSignDescriptionClicked(GameObject textDescriptionCanvas)
    {
        if (_isTextShowed)
        {
            textDescriptionCanvas.GetComponent<Animator>().Play("SignInfo Text Hide");
            _isTextShowed = false;

            var buttonDescription = transform.Find("Canvas [Bottom]").Find("Button [Description]").GetComponent<Button>();
            var rawImage = buttonDescription.transform.Find("RawImage").GetComponent<RawImage>();
            var text = buttonDescription.transform.Find("Text [lbl]").GetComponent<Text>();

            text.color = rawImage.color = new Color(255f, 255f, 255f, 255);
        }
        else
        {
            textDescriptionCanvas.GetComponent<Animator>().Play("SignInfo Text Show");
            _isTextShowed = true;
            var buttonDescription = transform.Find("Canvas [Bottom]").Find("Button [Description]").GetComponent<Button>();
            var rawImage = buttonDescription.transform.Find("RawImage").GetComponent<RawImage>();
            var text = buttonDescription.transform.Find("Text [lbl]").GetComponent<Text>();

            text.color = rawImage.color = new Color(0f, 255 / 255f, 234 / 255f, 255 / 255f);
        }
    }

    /// <summary>
    /// Stops the Animator so the accelerometer values applied in Update take over, and turns off
    /// the loupe's automatic movement if a loupe exists. For incline signs it also locks screen
    /// rotation so tilting the device does not turn the layout.
    /// </summary>
    private void ActivateAction()
    {
        _isActionActivated = true;
        SignPictureCanvas.gameObject.GetComponent<Animator>().enabled = false;
        gameObject.GetComponent<AccelerometerInput>().IsPlay = true;
        // 3D model show types keep a non-static image so the model can move.
        if (CurrentSignShowType != SignShowType.Model3DMode &&
            CurrentSignShowType != SignShowType.Model3DModeLong)
            SignPictureCanvas.GetComponent<BanknoteTransformer>().IsImageStatic = true;
        var canvasForLoupe = SignPictureCanvas.transform.Find("BanknoteElements").Find("Canvas [Loupe](Clone)");
        if (canvasForLoupe != null)
            canvasForLoupe.GetComponent<LoupeScript>()
                .IsAutoMove = false;

        var buttonAction = transform.Find("Canvas [Bottom]").Find("Button [Action]").GetComponent<Button>();
        var rawImage = buttonAction.transform.Find("RawImage").GetComponent<RawImage>();
        var text = buttonAction.transform.Find("Text [lbl]").GetComponent<Text>();

        text.color = rawImage.color = new Color(0f, 255 / 255f, 234 / 255f, 255 / 255f);

        if (DataTransferer.TransferObject.SelectedSignType == SignType.InclineSign)
            BlockAutoRotation();
    }

    /// <summary>
    /// Reverses ActivateAction: the Animator and loupe auto-move come back and screen rotation is
    /// unlocked. The current show animation then restarts immediately from its first frame.
    /// </summary>
    private void DeActivateAction()
    {
        _isActionActivated = false;
        SignPictureCanvas.gameObject.GetComponent<Animator>().enabled = true;
        gameObject.GetComponent<AccelerometerInput>().IsPlay = false;
        SignPictureCanvas.GetComponent<BanknoteTransformer>().IsImageStatic = false;
        var canvasForLoupe = SignPictureCanvas.transform.Find("BanknoteElements").Find("Canvas [Loupe](Clone)");
        if (canvasForLoupe != null)
            canvasForLoupe.GetComponent<LoupeScript>().IsAutoMove = true;

        var buttonAction = transform.Find("Canvas [Bottom]").Find("Button [Action]").GetComponent<Button>();
        var rawImage = buttonAction.transform.Find("RawImage").GetComponent<RawImage>();
        var text = buttonAction.transform.Find("Text [lbl]").GetComponent<Text>();

        text.color = rawImage.color = new Color(255f, 255f, 255f, 255);


        UnBlockAutoRotation();
        ChangeSignPictureCanvasAnimation(true);
    }


    /// <summary>
    /// Help is shown on activation unless the HelpsDiasbled preference equals 1; deactivation
    /// always stops it.
    /// </summary>
    public void OnActionClicked()
    {
        if (_isActionActivated)
        {
            DeActivateAction();
            Helps.GetComponent<Animator>().Play("StopState");
        }
        else
        {
            ActivateAction();

            var isDisabled = PlayerPrefs.GetInt("HelpsDiasbled");
            if (isDisabled != 1)
                HelpAnimation((SignType)_signInfo.sign_type_id);
        }
    }

    public void DisableHelp()
    {
        Helps.GetComponent<Animator>().Play("StopState");
    }

    /// <summary>
    /// Clears all four auto-rotation targets, so the screen stays in its current orientation.
    /// </summary>
    private void BlockAutoRotation()
    {
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToLandscapeLeft = false;
    }

    /// <summary>
    /// Re-enables every orientation and sets AutoRotation, which only takes effect for orientations
    /// whose autorotate flag is true.
    /// </summary>
    private void UnBlockAutoRotation()
    {
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToLandscapeLeft = true;

        Screen.orientation = ScreenOrientation.AutoRotation;
    }


    /// <summary>
    /// Switches the sign picture's Animator on or off without touching the accelerometer or the
    /// loupe.
    /// </summary>
    private void ChangeAllAnimationsState(bool newState)
    {
        SignPictureCanvas.gameObject.GetComponent<Animator>().enabled = newState;
    }
}
