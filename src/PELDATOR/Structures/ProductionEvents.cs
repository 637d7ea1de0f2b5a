/*
 * Declares callback signatures that hand a list of QualityData or ResourcesData to subscribers.
 */
using PELDATOR.Helpers;
using UnityEngine;

namespace PELDATOR.Structures
{
    public delegate void OnQualityProduced(System.Collections.Generic.List<QualityData> qualities);

    public delegate void OnResourcesProduced(System.Collections.Generic.List<ResourcesData> resources);
}
