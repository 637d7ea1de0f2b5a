/*
 * Kinds of construction resource, each seeded once in BuilderManager.
 */
namespace PELDATOR.InGameResources
{
    public enum ConstructionResourcesEnum
    {
        Souls, Rocks, Energy
    }
}
