/*
 * On Start, runs a coroutine that loads the image at TexturePath through TextureManager and
 * assigns it to the material: as the main texture when TextureName is empty, otherwise to the
 * named texture property.
 */
using Assets.Scripts;
using System.Collections;
using UnityEngine;

/// <summary>
/// Initialize Textures in material
/// </summary>
public class InitTextureForMaterial : MonoBehaviour
{
    public Material Material;
    public string TextureName;
    //relative path
    public string TexturePath;


	void Start () 
    {
        StartCoroutine(InitMaterial());
    }

    private IEnumerator InitMaterial () {
        if (string.IsNullOrEmpty(TextureName)) 
        {
            Material.mainTexture = TextureManager.GetTexture(TexturePath);
        } else {
            Material.SetTexture(TextureName, TextureManager.GetTexture(TexturePath));
        }

        yield return null;
    }
}
