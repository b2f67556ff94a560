/*
 * Each frame, feeds two shader parameters on the glossy image's material from the banknote tilt
 * and from the base position and move range in GlossyMaskSignResource. Each value starts at the
 * base position and moves by the max range for one tilt direction or back by the min range for the
 * other, scaled by rotation over 30. In OVMI2DMode both axes are set; in any other mode _AlphaX is
 * pinned to 0 so only X-axis tilt moves the gloss. Null resource fields count as 0, and nothing
 * runs without the resource.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Assets.Scripts.Db;

namespace Assets.Scenes.SignInfoScreen.OVMISign {
    public class OVMIDemonstration : MonoBehaviour {

        public BanknoteTransformer BanknoteTransformer;
        public RawImage EmptyBackgroundRawImage;
        public RawImage BackgroundOVMIRawImage;
        public RawImage GlossyOVMIRawImage;

        public SignResource GlossyMaskSignResource;

        public SignShowType SignShowType;

        public void Update() {

            if (GlossyMaskSignResource == null) {
                return;
            }

            var signResourceX = GlossyMaskSignResource.pos_x ?? 0;
            var signResourceXMinPosMove = GlossyMaskSignResource.move_min_x ?? 0;
            var signResourceXMaxPosMove = GlossyMaskSignResource.move_max_x ?? 0;
            var signResourceY = GlossyMaskSignResource.pos_y ?? 0;
            var signResourceYMinPosMove = GlossyMaskSignResource.move_min_y ?? 0;
            var signResourceYMaxPosMove = GlossyMaskSignResource.move_max_y ?? 0;

            // A Y rotation of zero or less adds the max move and a positive one subtracts the min
            // move; pos_x 10, move_max_x 20 and NormRotationY -15 give 10 + 20*0.5 = 20.
            var xAlphaAngle = BanknoteTransformer.NormRotationY <= 0
                ? signResourceX +
                  signResourceXMaxPosMove*Math.Abs(BanknoteTransformer.NormRotationY/30)
                : signResourceX -
                  signResourceXMinPosMove*Math.Abs(BanknoteTransformer.NormRotationY/30);

            // The sign sense is reversed from X: a non-negative X rotation adds move_max_y and a
            // negative one subtracts move_min_y.
            var yAlphaAngle = BanknoteTransformer.NormRotationX >= 0
                ? signResourceY +
                  signResourceYMaxPosMove*Math.Abs(BanknoteTransformer.NormRotationX/30)
                : signResourceY -
                  signResourceYMinPosMove*Math.Abs(BanknoteTransformer.NormRotationX/30);

            if (SignShowType == SignShowType.OVMI2DMode) {

                // These names must match float properties in the material's shader for the values
                // to have any effect.
                GlossyOVMIRawImage.material.SetFloat("_AlphaX", xAlphaAngle);
                GlossyOVMIRawImage.material.SetFloat("_AlphaY", yAlphaAngle);
                
            } else {
                GlossyOVMIRawImage.material.SetFloat("_AlphaX", 0);
                GlossyOVMIRawImage.material.SetFloat("_AlphaY", yAlphaAngle);
            }
 
        }
    }
}
