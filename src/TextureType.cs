/// <summary>
/// The kind of map stored for a room face (Room.GetKeyBy): diffuse texture, bump map or material.
/// </summary>
public enum TextureType
{
    texture,
    bumpTex,
    material,
}
