/*
 * Rebuilds the layout group on this Canvas's GameObject so its children stack vertically in
 * portrait and sit side by side in landscape. Start lays out for the launch orientation and then
 * turns on autorotation, and Update redoes the layout whenever the orientation changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignInfoOrientation : MonoBehaviour {

    private Canvas _contentCanvas;
    /// <summary>
    /// Orientation the current layout was built for; the first Update that sees a different screen
    /// orientation rebuilds.
    /// </summary>
    private ScreenOrientation _currentOrientation;

    // Use this for initialization
    private void Start() {
        _contentCanvas = transform.GetComponent<Canvas>();

    switch (Screen.orientation) {
      case ScreenOrientation.LandscapeLeft:
      case ScreenOrientation.LandscapeRight:
      CreateLayoutGroup(_contentCanvas, false);
        break;
      case ScreenOrientation.Portrait:
      case ScreenOrientation.PortraitUpsideDown:
      CreateLayoutGroup(_contentCanvas, true);
        break;
    }

    Screen.orientation = ScreenOrientation.AutoRotation; // to avoid having to rotate the phone twice on initialization
    Screen.autorotateToPortraitUpsideDown = false;
    Screen.autorotateToPortrait = Screen.autorotateToLandscapeRight =
      Screen.autorotateToLandscapeLeft = true;
  }

  private void Update() {
    if (_currentOrientation == Screen.orientation) {
      return;
    }
    // Face-up or face-down readings don't say portrait or landscape, so the frame is skipped
    // without caching and a later frame retries.
    if (Input.deviceOrientation == DeviceOrientation.FaceDown ||
      Input.deviceOrientation == DeviceOrientation.FaceUp) {
      return;
    }
    _currentOrientation = Screen.orientation;
    // The choice follows the device reading, so any landscape reading gets the horizontal group.
    if (Input.deviceOrientation == DeviceOrientation.Portrait ||
      Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown) {
      CreateLayoutGroup(_contentCanvas, true);
    }
    else {
      CreateLayoutGroup(_contentCanvas, false);
    }
  }

  private void CreateLayoutGroup(Canvas canvas, bool isPotrait) {
    if (isPotrait) {
      // Immediate removal keeps the old group from lingering alongside the new one for the rest of
      // the frame.
      DestroyImmediate(canvas.gameObject.GetComponent<VerticalLayoutGroup>());
      DestroyImmediate(canvas.gameObject.GetComponent<HorizontalLayoutGroup>());
      canvas.gameObject.AddComponent<VerticalLayoutGroup>();
      VerticalLayoutGroup component = canvas.gameObject.GetComponent<VerticalLayoutGroup>();
      component.childForceExpandWidth = component.childForceExpandHeight = component.childControlWidth = component.childControlHeight = true;
    }
    else {
      DestroyImmediate(canvas.gameObject.GetComponent<VerticalLayoutGroup>());
      DestroyImmediate(canvas.gameObject.GetComponent<HorizontalLayoutGroup>());
      canvas.gameObject.AddComponent<HorizontalLayoutGroup>();
      HorizontalLayoutGroup component = canvas.gameObject.GetComponent<HorizontalLayoutGroup>();
      component.childForceExpandWidth = component.childForceExpandHeight = component.childControlWidth = component.childControlHeight = true;
    }
  }
}
