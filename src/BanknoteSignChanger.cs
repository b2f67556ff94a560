/*
 * Each frame while IsMove is set, moves the sign picture's pivot, local position and local
 * rotation part of the way from a stored "last" value to a "new" value, using MoveValue as the
 * fraction. Each of the three pairs is applied only when both of its ends are assigned, so callers
 * can animate any subset. When the BanknoteTransformer on the same canvas moves by X, its
 * TargetPivot x replaces the new pivot x.
 */
using UnityEngine;

public class BanknoteSignChanger : MonoBehaviour {
    public Canvas SignPicture;

    public Vector3? LastPosition;
    public Vector3? NewPosition;

    public Vector2? LastPivot;
    public Vector2? NewPivot;

    public Quaternion? LastRotation;
    public Quaternion? NewRotation;

    public float MoveValue;
    public bool IsMove;

    void Start () {
		
	}

    void Update() {
        if (!this.IsMove)
        {
            return;
        }

        if (this.LastPivot != null && this.NewPivot != null)
        {
            var newPivotValue = this.NewPivot.Value;
            // SignPicture must carry a BanknoteTransformer; it is looked up again every frame.
            var banknoteTransformer = this.SignPicture.GetComponent<BanknoteTransformer>();
            if (banknoteTransformer.IsMoveByX)
            {
                newPivotValue.x = banknoteTransformer.TargetPivot.x;
            }


            // This is a linear mix. With MoveValue 0.25, a last x of 0.2 and a new x of 0.6 give
            // 0.2 + 0.4 × 0.25 = 0.3. MoveValue 0 keeps the last value and 1 reaches the new one.
            float pivX = this.LastPivot.Value.x + (newPivotValue.x - this.LastPivot.Value.x) * this.MoveValue;
            float pivY = this.LastPivot.Value.y + (newPivotValue.y - this.LastPivot.Value.y) * this.MoveValue;

            Vector2 newPivot = new Vector2(pivX, pivY);
            this.SignPicture.GetComponent<RectTransform>().pivot = newPivot;
        }

        if (this.LastPosition != null && this.NewPosition != null)
        {
            float locPosX = this.LastPosition.Value.x + (this.NewPosition.Value.x - this.LastPosition.Value.x) * this.MoveValue;
            float locPosY = this.LastPosition.Value.y + (this.NewPosition.Value.y - this.LastPosition.Value.y) * this.MoveValue;
            float locPosZ = this.LastPosition.Value.z + (this.NewPosition.Value.z - this.LastPosition.Value.z) * this.MoveValue;

            this.SignPicture.transform.localPosition = new Vector3(locPosX, locPosY, locPosZ);
        }

        if (this.LastRotation != null && this.NewRotation != null)
        {
            // The four quaternion components are blended one by one with the same factor, and the
            // result is not renormalised.
            float locRotX = this.LastRotation.Value.x + (this.NewRotation.Value.x - this.LastRotation.Value.x) * this.MoveValue;
            float locRotY = this.LastRotation.Value.y + (this.NewRotation.Value.y - this.LastRotation.Value.y) * this.MoveValue;
            float locRotZ = this.LastRotation.Value.z + (this.NewRotation.Value.z - this.LastRotation.Value.z) * this.MoveValue;
            float locRotW = this.LastRotation.Value.w + (this.NewRotation.Value.w - this.LastRotation.Value.w) * this.MoveValue;

            this.SignPicture.transform.localRotation = new Quaternion(locRotX, locRotY, locRotZ, locRotW);
        }
    }
}
