/*
 * Each frame, fades two images by the banknote's tilt, passing the negated RoationZAngle to the
 * transformer's normalized-rotation getters. Each alpha is the absolute rotation divided by 60, so
 * a reading of 30 gives 0.5. Nothing changes while BanknoteTransformer is unassigned.
 */
using System;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scenes.SignInfoScreen.KippSign
{
    public class KippDemonstration : MonoBehaviour
    {

        public RawImage KippRawImageX;
        public RawImage KippRawImageY;

        public BanknoteTransformer BanknoteTransformer;

        public float RoationZAngle = 0;
    
        // Update is called once per frame
        public void Update()
        {
            if (BanknoteTransformer == null)
            {
                return;
            }

        

            var imageX = KippRawImageX.GetComponent<RawImage>();
            var imageY = KippRawImageY.GetComponent<RawImage>();



            var alphaX = Math.Abs(BanknoteTransformer.GetNormRotationX(-this.RoationZAngle) / 60);
            var alphaY = Math.Abs(BanknoteTransformer.GetNormRotationY(-this.RoationZAngle) / 60);

        
            // The alphas are crossed: the X image takes the value from the Y rotation, and the Y
            // image takes the value from the X rotation.
            imageX.color = new Color(imageX.color.r, imageX.color.g, imageX.color.b, alphaY);
            imageY.color = new Color(imageY.color.r, imageY.color.g, imageY.color.b, alphaX);
        }
    }
}
