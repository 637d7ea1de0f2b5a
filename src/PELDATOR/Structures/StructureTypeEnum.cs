/*
 * Enumerates two structure kinds; Heaven has underlying value 0, Hell 1.
 */
namespace PELDATOR.Structures
{
    public enum StructureTypeEnum
    {
        Heaven,
        Hell,
    }
}
