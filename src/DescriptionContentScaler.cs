/*
 * Each frame, sets the description container's height to the name and description heights plus 30
 * units above and 30 below; for example, heights of 50 and 200 give 310.
 */
using UnityEngine;

public class DescriptionContentScaler : MonoBehaviour
{
    public GameObject Name;
    public GameObject Description;
    public GameObject DescriptionContent;

    void Start()
    {
    }

    void Update()
    {
        this.UpdateDescriptionContentSize();
    }

    private void UpdateDescriptionContentSize()
    {
        const int topOffsetSize = 30;
        const int bottomOffsetSize = 30;
        var nameHeight = this.Name.GetComponent<RectTransform>().rect.height;
        var descriptionHeight = this.Description.GetComponent<RectTransform>().rect.height;
        var newHeight = topOffsetSize + nameHeight + bottomOffsetSize + descriptionHeight;
        // The write is skipped when the height is within 0.0001 of the target. Writing sizeDelta
        // with x at 0 keeps the width equal to the span of the anchors.
        if (Mathf.Abs(this.DescriptionContent.GetComponent<RectTransform>().rect.height - newHeight) < 0.0001)
        {
            return;
        }

        this.DescriptionContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, newHeight);
    }
}
