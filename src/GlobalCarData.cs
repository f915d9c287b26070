using UnityEngine;

/// <summary>
/// The art every car can wear: sticker and body textures, rim meshes and colour palettes. It lives
/// on the persistent object beside DataHandler; the first instance wins.
/// </summary>
public class GlobalCarData : MonoBehaviour
{
    public Texture[] bonnetStickers;
    public Texture[] sideStickers;
    public Texture[] carTextures;
    public Mesh[] wheelsRims;
    public ColorPallets[] colorPallets;

    private static GlobalCarData _instance;

    public static GlobalCarData Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }
}
