/*
 * Declares the end-of-round callback, carrying a win flag and the final score.
 */
namespace PELDATOR.Core
{
    public delegate void OnGameEnded(bool status, int totalPoints);
}
