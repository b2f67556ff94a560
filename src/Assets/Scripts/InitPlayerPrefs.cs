/*
 * Seeds default PlayerPrefs values on Start, writing each key only when it is absent, so values
 * the player has already saved are never overwritten.
 */
using UnityEngine;

namespace Assets.Scripts
{
    class InitPlayerPrefs : MonoBehaviour
    {
        void Start () 
        {
            if (!PlayerPrefs.HasKey("RamkaToggle")) 
            {
                PlayerPrefs.SetInt("RamkaToggle", 0);
            }

            if (!PlayerPrefs.HasKey("ReliefToggle")) 
            {
                PlayerPrefs.SetInt("ReliefToggle", 1);
            }

            if (!PlayerPrefs.HasKey("ScaleValue"))
            {
                PlayerPrefs.SetFloat("ScaleValue", 1.2f);
            }
        }
    }
}
