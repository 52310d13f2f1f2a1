/// <summary>
/// The four sides the camera can look at a level from, in clockwise order.
/// </summary>
public enum CameraControlOrientations
{
    North,
    East,
    South,
    West
}
