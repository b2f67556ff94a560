using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToSignsSceneFromSignCheck : MonoBehaviour
{
    public void GoToSignsSceneOnClick()
    {
        // Portrait is set before the load so that the next scene starts in that orientation.
        Screen.orientation = ScreenOrientation.Portrait;
        SceneManager.LoadScene("PreRotateScreenScene");
    }

    public void Update()
    {
        // On Android when use "Back" button then will go back to signs screen.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The Android back key arrives as Escape.
            GoToSignsSceneOnClick();
        }
    }
}
