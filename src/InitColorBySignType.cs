/*
 * Tints the RawImage and Text of every listed object with one colour that AppResources derives
 * from the nominal and selected sign type held in DataTransferer, passing the two flags along with
 * them.
 */
using Assets.Resources;
using UnityEngine;
using UnityEngine.UI;

using DT = Assets.Scripts.DataTransferer;

public class InitColorBySignType : MonoBehaviour
{
    public GameObject[] Images;

    public bool IsInitByNominal;

    public bool IsInitBySignType;

    private void Start()
    {
        UpdateColors();
    }

    /// <summary>
    /// Runs on Start and can be called again after the shared selection changes; objects lacking
    /// both components are left as they are, and one having both gets both tinted.
    /// </summary>
    public void UpdateColors()
    {
        if (Images != null && Images.Length > 0)
        {
            Color color = AppResources.GetColorBySignTypeForBanknote(DT.TransferObject.Nominal,IsInitByNominal, DT.TransferObject.SelectedSignType, IsInitBySignType);
            foreach (GameObject go in Images)
            {
                var rawImg = go.GetComponent<RawImage>();
                if (rawImg != null)
                {
                    rawImg.color = color;
                }

                Text label = go.GetComponent<Text>();
                if (label != null)
                {
                    label.color = color;
                }
            }
        }
    }

    private void Update()
    {
    }
}
