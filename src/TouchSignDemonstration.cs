using UnityEngine;

/// <summary>
/// Shows a finger stroking a tactile sign: the canvas animation drives BanknoteTransformer's
/// TouchSign values, which size the sign image and its border and place and scale the finger,
/// moving it along x when HandMoveHorisontal is set, otherwise along y.
/// </summary>
public class TouchSignDemonstration : MonoBehaviour
{
    public BanknoteTransformer BanknoteTransformer;
    public bool HandMoveHorisontal;

    public RectTransform SignImage;
    public RectTransform SignRawImage;
    public RectTransform Finger;

    private void Update()
    {
        if (BanknoteTransformer == null)
        {
            return;
        }

        var imageSize = BanknoteTransformer.TouchSignImageSize;
        SignImage.localScale = new Vector3(imageSize, imageSize, 1);
        var border = BanknoteTransformer.TouchSignBorderSize;
        SignRawImage.offsetMin = new Vector2(border, border);
        SignRawImage.offsetMax = new Vector2(-border, -border);

        var fingerScale = BanknoteTransformer.TouchSignFingerScale;
        Finger.localScale = new Vector3(fingerScale, fingerScale, 1);
        var position = BanknoteTransformer.TouchSignFingerPosition;
        Finger.localPosition = HandMoveHorisontal ? new Vector3(position, 0, 0) : new Vector3(0, position, 0);
    }
}
