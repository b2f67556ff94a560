/*
 * Each frame, cross-fades two images by the sign of BanknoteTransformer.NormRotationX. A negative
 * tilt shows the top image and a positive tilt shows the bottom one, with alpha growing as the
 * tilt divided by MaxAngle. At zero tilt both images are transparent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scenes.SignInfoScreen.OVISign
{
    public class OVIDemonstration : MonoBehaviour
    {
        private const float MaxAngle = 50;

        public RawImage OVIRawImageTop;
        public RawImage OVIRawImageBottom;

        public BanknoteTransformer BanknoteTransformer;
	
        // Update is called once per frame
        public void Update()
        {
            if (BanknoteTransformer == null)
            {
                return;
            }

            // For example, NormRotationX -25 gives the top image 0.5 and the bottom image 0; no
            // clamp is applied, so tilts past ±50 give alpha above 1.
            var alphaA = BanknoteTransformer.NormRotationX >= 0 
            ? 0f
            : Math.Abs(BanknoteTransformer.NormRotationX / MaxAngle);

            var alphaB = BanknoteTransformer.NormRotationX <= 0
                ? 0f
                : Math.Abs(BanknoteTransformer.NormRotationX / MaxAngle);


            OVIRawImageTop.color = new Color(OVIRawImageTop.color.r, OVIRawImageTop.color.g, OVIRawImageTop.color.b, alphaA);
            OVIRawImageBottom.color = new Color(OVIRawImageBottom.color.r, OVIRawImageBottom.color.g, OVIRawImageBottom.color.b, alphaB);
        }


        private void TrasformInPreviewMode()
        {
        }

    
    }
}
