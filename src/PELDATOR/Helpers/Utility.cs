/*
 * Holds two serializable pairs of an enum value and an amount, one for qualities and one for
 * construction resources, whose ToString gives the Spanish label used in UI text. It also has
 * static helpers that cast a ray from the main camera through the mouse position. Both pairs
 * return an empty string for an enum value their switch does not cover.
 */
using UnityEngine;
using PELDATOR.InGameResources;
namespace PELDATOR.Helpers
{
    [System.Serializable]
    public class QualityData
    {
        public QualityEnum qualityEnum;
        public int value;

        public QualityData(QualityEnum qualityEnum, int value)
        {
            this.qualityEnum = qualityEnum;
            this.value = value;
        }
        public override string ToString()
        {
            switch (qualityEnum)
            {
                case QualityEnum.Emphaty: return $"Empatía : {value}"; 
                case QualityEnum.PrimalInstinct: return $"Instinto : {value}";
                case QualityEnum.Purity: return $"Pureza : {value}";
                default: return "";
            }
        }
    }

    [System.Serializable]
    public class ResourcesData
    {
        public ConstructionResourcesEnum constructionResources;
        public int value;

        public ResourcesData(ConstructionResourcesEnum constructionResources, int value)
        {
            this.constructionResources = constructionResources;
            this.value = value;
        }

        public override string ToString()
        {
            switch (constructionResources)
            {
                case ConstructionResourcesEnum.Souls: return $"Almas : {value}";
                case ConstructionResourcesEnum.Rocks: return $"Rocas : {value}";
                case ConstructionResourcesEnum.Energy: return $"Energía : {value}";
                default: return "";
            }
        }
    }

    public class Utility : MonoBehaviour
    {
        /// <summary>
        /// Only colliders on the "Level" layer within 1000 units count; a miss returns
        /// Vector3.zero, the same value as a hit exactly at the world origin.
        /// </summary>
        public static Vector3 MouseToTerrainPosition()
        {

            Vector3 toReturn = Vector3.zero;

            //mouse position
            RaycastHit hitInfo;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo, 1000.0f, LayerMask.GetMask("Level")))
            {
                toReturn = hitInfo.point;

            }

            return toReturn;
        }

        /// <summary>
        /// Unlike MouseToTerrainPosition, colliders on any layer count. On a miss a default
        /// RaycastHit is returned, whose collider is null, which marks the miss.
        /// </summary>
        public static RaycastHit CameraRay()
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hitInfo, 1000.0f))
            {
                return hitInfo;
            }
            return new RaycastHit();
        }
    }
}
