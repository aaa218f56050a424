/*
 * Declares two spline enumerations, each numbered explicitly from zero.
 */
namespace PlaygroundSplines
{
    public enum BezierControlPointMode
    {
        Aligned = 0,
        Mirrored = 1,
        Free = 2,
    }

    public enum SplineMode
    {
        Vector3 = 0,
        Transform = 1,
    }
}
