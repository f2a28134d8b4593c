/// <summary>
/// Two camera modes, Free at 0 and Lock at 1, so default(CameraVisual) is Free.
/// </summary>
public enum CameraVisual
{
    Free,
    Lock,
}
