using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Db;
using UnityEngine;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// A security sign as the sign info screen shows it (a row of sign, with its texts in the
    /// current language and its resources). Bounds are fractions of the note: the y bounds run
    /// along its width, the x bounds along its height.
    /// </summary>
    public class SignInfoResult
    {
        public long sign_id;
        public long sign_type_id;
        public long? sign_show_type;
        public string sign_name;
        public string sign_description;
        public float sign_x;
        public float sign_y;
        public float sign_min_x;
        public float sign_max_x;
        public float sign_min_y;
        public float sign_max_y;
        public float? sign_view_rotate_angle;
        public float? loupe_scale;
        public SignResource sign_res1;
        public SignResource sign_res2;
        public SignResource sign_res3;
        public SignResource sign_res4;
        public SignResource sign_res5;

        public SignType SignType
        {
            get { return (SignType)sign_type_id; }
        }

        public float SignWidth
        {
            get { return sign_max_y - sign_min_y; }
        }

        public float SignHeight
        {
            get { return sign_max_x - sign_min_x; }
        }

        /// <summary>
        /// sign_res1 to sign_res5 in order, without the missing ones.
        /// </summary>
        public List<SignResource> NotNullSignResources
        {
            get { return new[] { sign_res1, sign_res2, sign_res3, sign_res4, sign_res5 }.Where(r => r != null).ToList(); }
        }

        /// <summary>
        /// How much the loupe magnifies the note; none means 1.
        /// </summary>
        public Vector3 GetLoupeScale()
        {
            var s = loupe_scale ?? 1;
            return new Vector3(s, s, 1);
        }
    }
}
