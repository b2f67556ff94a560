/*
 * Records CurrentScene in DataTransferer as the scene to come back to, then loads the settings
 * scene on click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts
{
    public class GoToSettingsScene : MonoBehaviour
    {
        public Scenes CurrentScene;

        public void GoToSettingsSceneOnClick()
        {
            DataTransferer.BackScene = CurrentScene;
            SceneManager.LoadScene("SettingsScene");
        }
    }
}
