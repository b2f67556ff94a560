/*
 * Each frame, animates a security thread drawn as two image sets that slide in opposite directions
 * as the banknote tilts. Each set's base position and min/max travel come from its SignResource.
 * SignShowType chooses 2D movement, where both coordinates follow the X and Y rotations, or 1D
 * movement, where only the vertical position follows the X rotation. The WithImage variants also
 * fade sets 1 and 2 out and a third image in under negative X tilt. The transformer and the first
 * two resources must be assigned, or the frame is skipped.
 */
using System;
using Assets.Scripts.Db;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scenes.SignInfoScreen.SecurityThread {
    class SecurityThreadDemonstration : MonoBehaviour {
        public SignShowType SignShowType;

        public RawImage BgRawImage;
        public RawImage MaskRawImage;

        public RawImage Set1RawImage;
        public RawImage Set2RawImage;
        public RawImage Set3RawImage;

        public BanknoteTransformer BanknoteTransformer;

        public SignResource Set1SignResource;
        public SignResource Set2SignResource;
        public SignResource Set3SignResource;

        public float TransparentCf = 1;

        // Update is called once per frame
        public void Update() {

            if (BanknoteTransformer == null || Set1SignResource == null || Set2SignResource == null) {
                return;
            }

            // Hiding Set3 every frame keeps it off in the non-image modes; the WithImage branch
            // turns it back on later in the same frame.
            Set3RawImage.gameObject.SetActive(false);

        if (SignShowType == SignShowType.SecurityThread2DMode || SignShowType == SignShowType.SecurityThread2DModeWithImage) {
                InitSecurityThread2D();
            } else if (SignShowType == SignShowType.SecurityThread1DMode || SignShowType == SignShowType.SecurityThread1DModeWithImage) {

                InitSecurityThread1D();
            }

            if (SignShowType == SignShowType.SecurityThread1DModeWithImage || SignShowType == SignShowType.SecurityThread2DModeWithImage) {
                var borderAngleX = BanknoteTransformer.MaxAngleX;

                // This is the share of negative X tilt up to MaxAngleX, capped at 1, and 0 for any
                // positive tilt. With MaxAngleX 40 and NormRotationX -20 it is 0.5, so sets 1 and
                // 2 get alpha 0.5 and Set3 gets 0.5. At -60 it caps at 1: the sets vanish and Set3
                // is opaque.
                var xAlphaAngel = BanknoteTransformer.NormRotationX < 0
                    ? -BanknoteTransformer.NormRotationX/borderAngleX
                    : 0;
                xAlphaAngel = xAlphaAngel > 1 ? 1 : xAlphaAngel;

                var alphaSet1 = 1 - xAlphaAngel;

                Set1RawImage.color = new Color(Set1RawImage.color.r, Set1RawImage.color.g, Set1RawImage.color.b,
                    alphaSet1);
                Set2RawImage.color = new Color(Set2RawImage.color.r, Set2RawImage.color.g, Set2RawImage.color.b,
                    alphaSet1);

                Set3RawImage.gameObject.SetActive(true);
                Set3RawImage.color = new Color(Set3RawImage.color.r, Set3RawImage.color.g, Set3RawImage.color.b,
                    xAlphaAngel);
            }
        }


        /// <summary>
        /// Clamps both rotations to ±MaxAngle, then places Set1 and Set2. Set1 moves toward its max
        /// on positive tilt and back by its min on negative tilt. Set2 mirrors this, subtracting
        /// its min on positive tilt and adding its max on negative tilt, so the two sets travel in
        /// opposite directions on each axis.
        /// </summary>
        private void InitSecurityThread2D() {
            var pos_x = Set1SignResource.pos_x ?? 0;
            var min_x = Set1SignResource.move_min_x ?? 0;
            var max_x = Set1SignResource.move_max_x ?? 0;
            var pos_y = Set1SignResource.pos_y ?? 0;
            var min_y = Set1SignResource.move_min_y ?? 0;
            var max_y = Set1SignResource.move_max_y ?? 0;

            var xMaxAngle = BanknoteTransformer.MaxAngleX;
            var yMaxAngle = BanknoteTransformer.MaxAngleY;

            // Clamping keeps each rotation fraction at or below 1, so every position stays within
            // pos minus min to pos plus max.
            var normRotationX = BanknoteTransformer.NormRotationX > xMaxAngle
                ? xMaxAngle
                : BanknoteTransformer.NormRotationX < -xMaxAngle
                    ? -xMaxAngle
                    : BanknoteTransformer.NormRotationX;

            var normRotationY = BanknoteTransformer.NormRotationY > yMaxAngle
                ? yMaxAngle
                : BanknoteTransformer.NormRotationY < -yMaxAngle
                    ? -yMaxAngle
                    : BanknoteTransformer.NormRotationY;

            var set1transform = Set1RawImage.transform;


            // For example, pos_x 0, max_x 30, MaxAngleX 40 and NormRotationX 20 give 15; at -40
            // with min_x 10 the result is -10.
            var set1PosX = normRotationX >= 0 ? pos_x + max_x*Math.Abs(normRotationX/xMaxAngle) : pos_x - min_x*Math.Abs(normRotationX/xMaxAngle);
            var set1PosY = normRotationY >= 0
                ? pos_y + max_y*Math.Abs(normRotationY/yMaxAngle)
                : pos_y - min_y*Math.Abs(normRotationY/yMaxAngle);

            // Only x and y are driven; the current z is kept.
            set1transform.localPosition = new Vector3(
                set1PosX,
                set1PosY,
                set1transform.localPosition.z);

            var pos_x2 = Set2SignResource.pos_x ?? 0;
            var min_x2 = Set2SignResource.move_min_x ?? 0;
            var max_x2 = Set2SignResource.move_max_x ?? 0;
            var pos_y2 = Set2SignResource.pos_y ?? 0;
            var min_y2 = Set2SignResource.move_min_y ?? 0;
            var max_y2 = Set2SignResource.move_max_y ?? 0;

            var set2transform = Set2RawImage.transform;

            var set2PosX = normRotationX >= 0
                ? pos_x2 - min_x2*Math.Abs(normRotationX/xMaxAngle)
                : pos_x2 + max_x2*Math.Abs(normRotationX/xMaxAngle);

            var set2PosY = normRotationY >= 0
                ? pos_y2 - min_y2*(Math.Abs(normRotationY/yMaxAngle))
                : pos_y2 + max_y2*Math.Abs(normRotationY/yMaxAngle);

            set2transform.localPosition = new Vector3(
                set2PosX,
                set2PosY,
                set2transform.localPosition.z);
        }

        /// <summary>
        /// 1D mode reads only the X rotation and changes only vertical positions; each set's x
        /// stays at its pos_x. Rotation is not clamped here, so yPos 0, yMax 20, MaxAngleX 40 and a
        /// tilt of 60 give 30, past the max range.
        /// </summary>
        private void InitSecurityThread1D() {
            var xNormAngle = BanknoteTransformer.NormRotationX;

            var xPos = Set1SignResource.pos_x ?? 0;
            var yPos = Set1SignResource.pos_y ?? 0;
            var yMin = Set1SignResource.move_min_y ?? 0;
            var yMax = Set1SignResource.move_max_y ?? 0;

            var set1transform = Set1RawImage.transform;

            var xMaxAngle = BanknoteTransformer.MaxAngleX;

            var set1PosY = xNormAngle >= 0
                ? yPos + yMax*Math.Abs(xNormAngle/xMaxAngle)
                : yPos - yMin*Math.Abs(xNormAngle/xMaxAngle);

            set1transform.localPosition = new Vector3(
                xPos,
                set1PosY,
                set1transform.localPosition.z);

            // second set

            var xPos2 = Set2SignResource.pos_x ?? 0;
            var yPos2 = Set2SignResource.pos_y ?? 0;
            var yMin2 = Set2SignResource.move_min_y ?? 0;
            var yMax2 = Set2SignResource.move_max_y ?? 0;


            var set2transform = Set2RawImage.transform;

            // Set2 moves against Set1: positive tilt subtracts its min and negative tilt adds its
            // max.
            var set2PosY = xNormAngle >= 0
                ? yPos2 - yMin2*Math.Abs(xNormAngle/xMaxAngle)
                : yPos2 + yMax2*Math.Abs(xNormAngle/xMaxAngle);

            set2transform.localPosition = new Vector3(
                xPos2,
                set2PosY,
                set2transform.localPosition.z);
        }
    }
}
