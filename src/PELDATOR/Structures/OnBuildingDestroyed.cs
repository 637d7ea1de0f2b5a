/*
 * Declares a parameterless, void callback type for building destruction.
 */
namespace PELDATOR.Structures
{
    public delegate void OnBuildingDestroyed();

}
