/*
 * Declares an enum with two values, PlayerBallMat (0) and NormalMat (1).
 */
namespace EvriDor.Managers
{
    public enum GroundMatType
    {
        PlayerBallMat,
        NormalMat
    }
}
