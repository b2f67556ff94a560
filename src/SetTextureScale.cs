using UnityEngine;

public class SetTextureScale : MonoBehaviour {

    public Material Material;
    public float ScaleValue = 1;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // ScaleValue is reapplied every frame so changes show at once. Material must be
            // assigned and its shader must have a _MaskTex property.
            Material.SetTextureScale("_MaskTex", new Vector2(ScaleValue, ScaleValue));
        }
    }
