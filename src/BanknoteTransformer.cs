/*
 * Drives the sign picture's RectTransform from tilt values. Each frame, it either resets the
 * rotation to zero when the image is static, or applies RotationX, RotationY and the Z angle
 * shifted by StartRotZAngle. When IsMoveByX is set, it also maps MoveXValue onto the pivot x.
 * GetNormRotationX and GetNormRotationY split the X tilt between the two axes according to the
 * shifted Z angle. With IsFreezeMovement set, the computed pivot is stored in TargetPivot for
 * BanknoteSignChanger to read instead of being applied.
 */
using System;
using UnityEngine;

public class BanknoteTransformer : MonoBehaviour {
    public Canvas SignPicture; 

    public float MaxAngleX;
    public float MaxAngleY;

    public float RotationX;
    public float RotationY;
    public float RotationZ;

    public bool IsRotateByZ;
    public float StartRotZAngle;

    public float LumenValue;

    public float TouchSignImageSize;
    public float TouchSignBorderSize;
    public float TouchSignFingerScale;
    public float TouchSignFingerPosition;

    public bool IsFreezeMovement;
    public bool IsMoveByX;
    public float MoveXValue = 0.5f;
    public float MoveXMinValue;
    public float MoveXMaxValue;

    public Vector2 TargetPivot;

    private bool _isImageStatic;

    /// <summary>
    /// This is the Z angle actually applied to the picture; for example, RotationZ 30 with
    /// StartRotZAngle 90 gives 120.
    /// </summary>
    public float ShiftedRotZ   { get { return this.RotationZ + this.StartRotZAngle; } }

    public float NormRotationX { get { return this.GetNormRotationX(0); } }
    public float GetNormRotationX(float shiftByZ)
    {
        if (!this.IsRotateByZ || this.IsImageStatic)
        {
            return this.RotationX;
        }

        // The loop lifts negative angles into range before the modulo, because C# % keeps the sign
        // of the dividend; for example, -30 becomes 330.
        var normShiftedRotZ = this.ShiftedRotZ + shiftByZ;
        while (normShiftedRotZ < 0)
        {
            normShiftedRotZ += 360;
        }

        normShiftedRotZ = normShiftedRotZ % 360;

        // The angle is split into quarter turns and interpolated linearly. At 0 it returns the
        // whole RotationX, at 90 zero, at 180 the negated value and at 270 zero again; for
        // example, 45 gives 0.5 × RotationX.
        if (normShiftedRotZ >= 0 && normShiftedRotZ < 90)
        {
            return (1 - normShiftedRotZ / 90) * this.RotationX;
        }
        
        if (normShiftedRotZ >= 90 && normShiftedRotZ < 180)
        {
            return -((normShiftedRotZ - 90) / 90) * this.RotationX;
        }
        
        if (normShiftedRotZ >= 180 && normShiftedRotZ < 270)
        {
            return -(1 - (normShiftedRotZ - 180) / 90) * this.RotationX;
        }

        if (normShiftedRotZ >= 270 && normShiftedRotZ < 360)
        {
            return ((normShiftedRotZ - 270) / 90) * this.RotationX;
        }

        // This line is reached only by a NaN angle, which fails every range test above.
        return this.RotationX;
    }

    public float NormRotationY { get { return this.GetNormRotationY(0); } }
    public float GetNormRotationY(float shiftByZ)
    {
        if (!this.IsRotateByZ || this.IsImageStatic)
        {
            return this.RotationY;
        }

        var normShiftedRotZ = this.ShiftedRotZ + shiftByZ;
        while (normShiftedRotZ < 0)
        {
            normShiftedRotZ += 360;
        }

        normShiftedRotZ = normShiftedRotZ % 360;

        // This also scales RotationX, shifted by a quarter turn from GetNormRotationX. At 0 it
        // returns 0, at 90 -RotationX, at 180 0 and at 270 RotationX; for example, 45 gives -0.5 ×
        // RotationX.
        if (normShiftedRotZ >= 0 && normShiftedRotZ < 90)
        {
            return -(normShiftedRotZ / 90) * this.RotationX;
        }

        if (normShiftedRotZ >= 90 && normShiftedRotZ < 180)
        {
            return -(1 - (normShiftedRotZ - 90) / 90) * this.RotationX;
        }

        if (normShiftedRotZ >= 180 && normShiftedRotZ < 270)
        {
            return (normShiftedRotZ - 180) / 90 * this.RotationX;
        }

        if (normShiftedRotZ >= 270 && normShiftedRotZ < 360)
        {
            return (1 - (normShiftedRotZ - 270) / 90) * this.RotationX;
        }

        return this.RotationY;
    }

    public bool IsImageStatic
    {
        get { return this._isImageStatic; }
        set
        {
            if (this._isImageStatic != value)
            {
                this._isImageStatic = value;
            }
        }
    }

    public RectTransform SignPictureRectTransform;
    
    public void Start()
    {
        // The RectTransform is cached here, so Update relies on Start having run first.
        this.SignPictureRectTransform = this.SignPicture.GetComponent<RectTransform>();
    }

    public void Update()
    {
        RectTransform signRectTransform = this.SignPictureRectTransform;

        if (this.IsImageStatic)
        {
            // eulerAngles is a world-space rotation, so a static picture is held flat in world
            // space. The 0.00001 tolerance avoids rewriting the angles on frames where nothing
            // changed.
            if (Math.Abs(signRectTransform.eulerAngles.x) > 0.00001 ||
                Math.Abs(signRectTransform.eulerAngles.y) > 0.00001 ||
                Math.Abs(signRectTransform.eulerAngles.z) > 0.00001)
            {
                signRectTransform.eulerAngles = new Vector3(0, 0, 0);
            }

            return;
        }

        // The raw RotationX and RotationY are applied here, not the normalised values; only the Z
        // angle is shifted by StartRotZAngle.
        if (Math.Abs(signRectTransform.eulerAngles.x - this.RotationX) > 0.00001 ||
            Math.Abs(signRectTransform.eulerAngles.y - this.RotationY) > 0.00001 ||
            Math.Abs(signRectTransform.eulerAngles.z - this.ShiftedRotZ) > 0.00001)
        {
            signRectTransform.eulerAngles = new Vector3(this.RotationX, this.RotationY, this.ShiftedRotZ);
        }

        if (this.IsMoveByX)
        {
            // MoveXValue in 0 to 1 maps linearly between the two limits; for example, a minimum of
            // 0.2, a maximum of 0.8 and the default 0.5 give a pivot x of 0.5.
            var newPosX = this.MoveXMinValue + (this.MoveXMaxValue - this.MoveXMinValue) * this.MoveXValue;
            var newPivot = new Vector2(newPosX, signRectTransform.pivot.y);
            // Pivot y is kept as it is. When movement is frozen, TargetPivot takes the value
            // instead, and BanknoteSignChanger substitutes its x while interpolating.
            if (!this.IsFreezeMovement)
            {
                signRectTransform.pivot = new Vector2(newPosX, signRectTransform.pivot.y);
            }
            else
            {
                this.TargetPivot = newPivot;
            }
        }
    }

    /// <summary>
    /// Resets the tilts, LumenValue and the slider position to their defaults; StartRotZAngle, the
    /// pivot and the static flag are left unchanged.
    /// </summary>
    public void Clear()
    {
        this.RotationX = 0;
        this.RotationY = 0;
        this.RotationZ = 0;
        this.LumenValue = 0;
        this.MoveXValue = 0.5f;
    }
}
