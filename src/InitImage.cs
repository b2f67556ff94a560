/*
 * On start, loads the texture at ImagePath through TextureManager into the assigned RawImage.
 */
using Assets.Resources;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class InitImage : MonoBehaviour
{
    public RawImage RawImage;
    public string ImagePath;

    private void Start()
    {
        RawImage.texture = TextureManager.GetTexture(ImagePath);
    }

    private void Update()
    {
    }
}
