/// <summary>
/// The four sides of a level, clockwise.
/// </summary>
public enum CameraControlOrientations
{
    North,
    East,
    South,
    West
}
