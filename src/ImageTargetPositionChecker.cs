/*
 * Each frame, compares the Target's world position and Euler angles with a configured reference
 * pose. It stores in IsEnabledPosition whether every component lies within its allowed deviation,
 * and colours BorderMaterial green when it does and white otherwise.
 */
using System;
using UnityEngine;

public class ImageTargetPositionChecker : MonoBehaviour {
    public string Name;
    public double PosX;
    public double PosY;
    public double PosZ;
    public double RotX;
    public double RotY;
    public double RotZ;

    // Максимальные отклонения при которых можно получить хорошие значения цвета
    public double PosX_DE = 100;
    public double PosY_DE = 100;
    public double PosZ_DE = 100;
    public double RotX_DE = 20;
    public double RotY_DE = 20;
    public double RotZ_DE = 20;

    public GameObject Target;

    public Material BorderMaterial;
    public bool     IsEnabledPosition;

    private void Update() {
        var targetTransform = Target.GetComponent<Transform>();
        var position        = targetTransform.position;
        var eulerAngles     = targetTransform.eulerAngles;

        var isEnabledPosition = CheckRez(position, eulerAngles);
        this.IsEnabledPosition = isEnabledPosition;
        if (BorderMaterial != null) {
            var color = isEnabledPosition ? Color.green : Color.white;
            // The material is written only when a colour channel changes; alpha is not compared.
            if (Math.Abs(BorderMaterial.color.r - color.r) > 0 ||
                Math.Abs(BorderMaterial.color.g - color.g) > 0 ||
                Math.Abs(BorderMaterial.color.b - color.b) > 0) {
                BorderMaterial.color = color;
            }
        }
    }

    private bool CheckRez(Vector3 camPos, Vector3 camRot) {
        // Positions must differ by strictly less than their limit. Angles also pass when the
        // difference exceeds 360 minus the limit, which handles wrap-around: with RotZ 5, a limit
        // of 20 and a reading of 350, the difference of 345 is above 340 and counts as close.
        return Math.Abs(this.PosX - camPos.x) < this.PosX_DE &&
               Math.Abs(this.PosY - camPos.y) < this.PosY_DE &&
               Math.Abs(this.PosZ - camPos.z) < this.PosZ_DE &&
               (Math.Abs(this.RotX - camRot.x) < this.RotX_DE || Math.Abs(this.RotX - camRot.x) > (360 - this.RotX_DE)) &&
               (Math.Abs(this.RotY - camRot.y) < this.RotY_DE || Math.Abs(this.RotY - camRot.y) > (360 - this.RotY_DE)) &&
               (Math.Abs(this.RotZ - camRot.z) < this.RotZ_DE || Math.Abs(this.RotZ - camRot.z) > (360 - this.RotZ_DE));
    }
}
