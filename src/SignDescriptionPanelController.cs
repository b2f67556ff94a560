/*
 * Lays out a sign description panel once at Start and again every frame. The shadow and scroll
 * view are widened to the ObjectTextDescription width. The name and description texts get that
 * width minus DescriptionContent's left and right padding. CanvasContent's bottom offset is raised
 * by 274 plus the name block height plus a PanelPosition share of the space left below it.
 * Existing heights are kept.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignDescriptionPanelController : MonoBehaviour
{
    public GameObject TextSignName;
    public GameObject TextSignDescription;
    public GameObject ScrollView;
    public GameObject Shadow;
    public GameObject DescriptionContent;
    public GameObject ObjectTextDescription;
    public GameObject CanvasContent;

    public float PanelPosition;

    // Use this for initialization
    private void Start()
    {
        SetTextDescriptionPosition();
    }

    public void SetTextDescriptionPosition()
    {
        var textSignName = TextSignName.GetComponent<RectTransform>();

        var scrollWidth = ObjectTextDescription.GetComponent<RectTransform>().rect.width;

        var rectOffset = DescriptionContent.GetComponent<VerticalLayoutGroup>().padding;

        var textWidth = scrollWidth - rectOffset.left - rectOffset.right;


        var shadowRect = Shadow.GetComponent<RectTransform>().rect;
        Shadow.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollWidth, shadowRect.height);

        var scrollRect = ScrollView.GetComponent<RectTransform>().rect;
        ScrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollWidth, scrollRect.height);

        var nameRect = TextSignName.GetComponent<RectTransform>().rect;
        TextSignName.GetComponent<RectTransform>().sizeDelta = new Vector2(textWidth, nameRect.height);

        var descriptionRect = TextSignDescription.GetComponent<RectTransform>().rect;
        TextSignDescription.GetComponent<RectTransform>().sizeDelta = new Vector2(textWidth, descriptionRect.height);

        textSignName = TextSignName.GetComponent<RectTransform>();


        var paddingTop = ObjectTextDescription.GetComponent<VerticalLayoutGroup>().padding.top;
        // The name block is the name text height plus twice DescriptionContent's top padding,
        // capped at the panel height.
        var textSignNameHeight = TextSignName.GetComponent<RectTransform>().rect.height +
                                 rectOffset.top*2;
        var objectTextDescriptionHeight = ObjectTextDescription.GetComponent<RectTransform>().rect.height;

        if (textSignNameHeight > objectTextDescriptionHeight)
        {
            textSignNameHeight = objectTextDescriptionHeight;
        }
        // PanelPosition picks a point in the leftover space: with a panel 600 high, a name block
        // of 100 and PanelPosition 0.5, topPos is 250 and offsetMin.y becomes 274 + 350 = 624.
        var topPos = (objectTextDescriptionHeight - textSignNameHeight)*PanelPosition;

        textSignNameHeight += topPos;

        CanvasContent.GetComponent<RectTransform>().offsetMin = new Vector3(0, 274 + textSignNameHeight);
    }

    // Update is called once per frame
    private void Update()
    {
        // Recomputed every frame, so the layout follows changes in text and panel size.
        SetTextDescriptionPosition();
    }
}
