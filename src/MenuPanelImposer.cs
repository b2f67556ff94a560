/*
 * Polls Screen.orientation every frame and passes it to the MenuPanel component only when it
 * changes; the initial null makes the first frame always pass it on.
 */
using UnityEngine;

public class MenuPanelImposer : MonoBehaviour {
  ScreenOrientation? currentScreenOrientation = null;

  public GameObject MenuPanel;


  void Update () {
    ScreenOrientation newOrientation = Screen.orientation;

    if (newOrientation == currentScreenOrientation) {
      return;
    }

    currentScreenOrientation = newOrientation;
    MenuPanel.GetComponent<MenuPanel>().UpdateOrientation(newOrientation);
  }
}
