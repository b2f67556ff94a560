/*
 * Drives a slide-out menu: each click toggles between the MenuShowing and MenuHiding animator
 * states, with isShowing tracking which was last played, and UpdateOrientation resizes the button
 * container when the screen rotates.
 */
using UnityEngine;

public class MenuPanel : MonoBehaviour {
  public GameObject Buttons; 

  private bool isShowing = false;

    public void OnMenuButtonClick()
        {
            if (isShowing)
            {
                GetComponent<Animator>().Play("MenuHiding");
                isShowing = false;
            }
            else
            {
                GetComponent<Animator>().Play("MenuShowing");
                isShowing = true;
            }

        }
        public void MenuHiding()
        {
            GetComponent<Animator>().Play("MenuHiding");
            isShowing = false;
        }

        private void SetVerticalOrientation()
        {
            // Portrait: anchorMin y=1 puts the lower anchor at the top edge, and sizeDelta adds
            // 1600 units of height beyond the anchors.
            Buttons.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 1600);
            Buttons.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
        }

        private void SetHorisontalOrientation()
        {
            // Landscape: anchorMin (0,0) and a zero sizeDelta make the box span exactly its anchor
            // rectangle.
            Buttons.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            Buttons.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
        }

  public void UpdateOrientation(ScreenOrientation orientation) 
  {
    switch (orientation)
    {
    case ScreenOrientation.LandscapeLeft:
    case ScreenOrientation.LandscapeRight:
      SetHorisontalOrientation();
      break;

    default:
      SetVerticalOrientation();
      break;
    }
  }
}
