using UnityEngine;

namespace Assets.Scripts.Db
{
    /// <summary>
    /// One image of a sign's demonstration (a row of sign_res): where it sits in the picture and
    /// how far it may move when the note is tilted. Missing values are null.
    /// </summary>
    public class SignResource
    {
        public long id;
        public string res_path;
        public float? pos_x;
        public float? pos_y;
        public float? width;
        public float? height;
        public float? scale;
        public float? rotate_angle;
        public float? pivot_x;
        public float? pivot_y;
        public long? layer;
        public float? move_min_x;
        public float? move_max_x;
        public float? move_min_y;
        public float? move_max_y;

        public Vector3 GetPosition()
        {
            return new Vector3(pos_x ?? 0, pos_y ?? 0, 0);
        }

        public Vector2 GetSize()
        {
            return new Vector2(width ?? 0, height ?? 0);
        }

        /// <summary>
        /// The same scale on x and y; none means 1.
        /// </summary>
        public Vector3 GetScale()
        {
            var s = scale ?? 1;
            return new Vector3(s, s, 1);
        }

        public Quaternion GetRotation()
        {
            return new Quaternion { eulerAngles = new Vector3(0, 0, rotate_angle ?? 0) };
        }

        /// <summary>
        /// The point of the note (fractions) the picture centres on; none means the middle.
        /// </summary>
        public Vector2 GetPivot()
        {
            return new Vector2(pivot_x ?? 0.5f, pivot_y ?? 0.5f);
        }

        /// <summary>
        /// Below 0 the image lies behind the note (seen against the light), otherwise in front.
        /// </summary>
        public int GetLayer()
        {
            return (int)(layer ?? 0);
        }
    }
}
