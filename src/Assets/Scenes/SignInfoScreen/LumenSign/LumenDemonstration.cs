/*
 * Each frame, sets image transparency from BanknoteTransformer.LumenValue. The back banknote and a
 * gray mask get scaled alphas. Every RawImage directly under BackImages and FrontImages gets the
 * absolute lumen value as its alpha. Only alpha changes, and RGB is copied from the current color.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scenes.SignInfoScreen.LumenSign
{
    public class LumenDemonstration : MonoBehaviour
    {
        public GameObject BackImages;
        public GameObject FrontImages;
        public RawImage BackBanknote;
        public RawImage GrayMask;
        public BanknoteTransformer BanknoteTransformer;
    
        // Update is called once per frame
        public void Update()
        {

            // Defaults to 0, so with no transformer every image handled here becomes fully
            // transparent.
            var lumenValue = 0f;
            if (BanknoteTransformer != null)
            {
                lumenValue = BanknoteTransformer.LumenValue;
            }
        
            var backgroundAlpha = 0.2f*Math.Abs(lumenValue);
            BackBanknote.color = new Color(BackBanknote.color.r, BackBanknote.color.g, BackBanknote.color.b, backgroundAlpha);
        
            // The mask alpha is 1.117647 times the background alpha; a lumen of -1 gives 0.2 for
            // the background and about 0.2235 for the mask.
            var maskAlpha = 0.2f*1.117647f*Math.Abs(lumenValue);
            GrayMask.color = new Color(GrayMask.color.r, GrayMask.color.g, GrayMask.color.b, maskAlpha);
        
            var lumenAComp = Math.Abs(lumenValue);
        
            UpdateRawImageAComp(BackImages, lumenAComp);
            UpdateRawImageAComp(FrontImages, lumenAComp);
        }

        /// <summary>
        /// Visits only immediate children through GetChild, so grandchildren keep their alpha;
        /// children without a RawImage are skipped.
        /// </summary>
        private void UpdateRawImageAComp(GameObject images, float lumenAComp)
        {
            var childrenCount = images.transform.childCount;
            for (var i = 0; i < childrenCount; i++)
            {
                var child = images.transform.GetChild(i);
                var childRawImage = child.GetComponent<RawImage>();

                if (childRawImage == null)
                {
                    continue;
                }
            
                childRawImage.color = new Color(childRawImage.color.r,
                    childRawImage.color.g,
                    childRawImage.color.b,
                    lumenAComp);
            }
        }
    }
}
