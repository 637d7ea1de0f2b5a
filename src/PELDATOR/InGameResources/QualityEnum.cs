/*
 * Kinds of quality; GetTotalPoints sums all of them for the score.
 */
namespace PELDATOR.InGameResources
{
    public enum QualityEnum
    {
        Emphaty, PrimalInstinct, Purity
    }
}
