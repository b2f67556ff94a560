using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts
{
    /// <summary>
    /// The first scene: puts the database where DbConnection opens it, then goes on to the first
    /// screen.
    /// </summary>
    public class LoadingSceneController : MonoBehaviour
    {
        private void Start()
        {
            DbConnection.CopyDbToLocal();
            SceneManager.LoadScene(Scenes.FirstScene.ToString());
        }
    }
}
