/*
 * Loads the banknotes scene from a button click or whenever Escape, which Unity also reports for
 * the Android back button, goes down.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToBanknotesScreen : MonoBehaviour
{
    public void GoToBanknotesScreenOnClick()
    {
        SceneManager.LoadScene("BanknotesScreen");
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("BanknotesScreen");
        }
    }
}
