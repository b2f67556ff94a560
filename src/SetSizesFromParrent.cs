/*
 * On Start, sets this RectTransform's sizeDelta once from the parent's rect; with IsRotate set,
 * width and height are swapped, e.g. a 1080x1920 parent gives 1920x1080. Later parent resizes are
 * not followed.
 */
using UnityEngine;

public class SetSizesFromParrent : MonoBehaviour {

    public bool IsRotate;

    void Start()
    {
        float parrentWidth  = transform.parent.transform.GetComponent<RectTransform>().rect.width;
        float parrentHeihgt = transform.parent.transform.GetComponent<RectTransform>().rect.height;

        if (IsRotate)
        {
            transform.GetComponent<RectTransform>().sizeDelta = new Vector2(parrentHeihgt, parrentWidth);
        }
        else
        {
            transform.GetComponent<RectTransform>().sizeDelta = new Vector2(parrentWidth, parrentHeihgt);
        }
    }

    void Update()
    {
    }
}
