/// <summary>
/// The gizmo operation on the selected 3D object; None leaves the camera free.
/// </summary>
public enum TransformOperation
{
    None,
    Translate,
    Rotate,
    Scale,
}
