/*
 * On click, copies the banknote's nominal, modification, side and light into the shared
 * DataTransferer object, clears its Types, then opens the all-signs scene.
 */
using Assets.Resources;
using Assets.Resources.StringResources;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToSignsSceneFromBanknotes : MonoBehaviour
{
    public string Nominal;
    public string Modificaion;
    public string Side="1";
    public string Light = "vl";

    public void GoToSignsSceneOnClick()
    {
        // If any of these three fields is empty, the transfer object keeps what earlier screens
        // left in it, yet the scene still loads.
        if (!string.IsNullOrEmpty(Nominal) && !string.IsNullOrEmpty(Modificaion) && !string.IsNullOrEmpty(Side))
        {
            DataTransferer.TransferObject.Nominal = Nominal;
            DataTransferer.TransferObject.Modification = Modificaion;
            DataTransferer.TransferObject.Side = Side;
            DataTransferer.TransferObject.Light = Light;
            DataTransferer.TransferObject.Types = null;
        }
        SceneManager.LoadScene("AllSignsScreen");
    }
}
