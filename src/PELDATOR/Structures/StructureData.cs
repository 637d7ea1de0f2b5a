/*
 * Defines a building type as a ScriptableObject asset created from the editor's Buildings menu.
 * The serialized fields hold its cost, production, timing and equilibrium values, and getters hand
 * them to StructureView. GetDescription builds the rich-text tooltip from these values. It lists
 * the required resources, then the produced qualities and resources with their period, then one
 * equilibrium value chosen by structure type.
 */
using PELDATOR.Helpers;
using System.Collections.Generic;
using UnityEngine;

namespace PELDATOR.Structures
{
    [CreateAssetMenu(fileName = "Buildings Data", menuName = "Buildings/Buildings Data", order = 1)]
    public class StructureData : ScriptableObject
    {
        /// <summary>
        /// Defaults to true; when false, StructureView skips its preview setup in Awake and Start.
        /// </summary>
        [SerializeField]
        private bool isPlaceable = true;
        [SerializeField] private string buildingName;
        [SerializeField] private string description;
        [SerializeField] private bool isPausable;
        [SerializeField] private StructureTypeEnum structureType;
        [SerializeField] private List<ResourcesData> constructionResources;
        [SerializeField] private List<ResourcesData> resourcesGiven;
        [SerializeField] private List<QualityData> qualitiesGiven;
        [SerializeField] private float constructionTime;
        [SerializeField] private float timeToProduceResources;
        [SerializeField] private int heavenEquilibrium;
        [SerializeField] private int hellEquilibrium;

        /// <summary>
        /// Seconds of game time per in-game hour, used only to convert the production period for
        /// display; a timeToProduceResources of 10 seconds shows as every 4 hrs.
        /// </summary>
        const float hoursInSeconds = 2.5f;



        public float GetTimeToProduceResources()
        {
            return timeToProduceResources;
        }

        /// <summary>
        /// The local description hides the serialized field of the same name, so the asset's own
        /// description text does not appear in the result.
        /// </summary>
        public string GetDescription()
        {
            string description = "<color=yellow> Nombre: </color>" + GetBuildingName();
            description += "\n <color=red> Requiere: </color>";
            foreach (ResourcesData neededResources in constructionResources)
            {
                description += neededResources.ToString();
                description += "\n";
            }

            description += " \n <color=green> Otorga: </color>";

            foreach (QualityData givenQuality in qualitiesGiven)
            {
                // Quality lines come before resource lines, and each gets the same period because
                // a single timer in StructureView drives both kinds of production.
                description += givenQuality.ToString() + $" cada {timeToProduceResources / hoursInSeconds} hrs \n" ;
            }
            foreach (ResourcesData givenResource in resourcesGiven)
            {
                description += givenResource.ToString() + $" cada {timeToProduceResources / hoursInSeconds} hrs \n";
            }
            // Any type other than Heaven shows the hell equilibrium.
            if (structureType == StructureTypeEnum.Heaven)
            {
                description += $"<color=yellow> Equilibrio del cielo: </color> {heavenEquilibrium}";
            }
            else
            {
                description += $"<color=yellow> Equilibrio del infierno: </color> {hellEquilibrium}";
            }
            return description;
        }

        public string GetBuildingName()
        {
            return buildingName;
        }
        public StructureTypeEnum GetBuildingType()
        {
            return structureType;
        }
        public bool CanBePaused()
        {
            return isPausable;
        }
        public bool IsPlaceable()
        {
            return isPlaceable;
        }
        public float GetConstructionTime()
        {
            return constructionTime;
        }

        /// <summary>
        /// Returns the serialized list itself rather than a copy, as do the two getters below.
        /// </summary>
        public List<ResourcesData> GetConstructionResources()
        {
            return constructionResources;
        }

        public List<ResourcesData> GetProducedResources()
        {
            return resourcesGiven;
        }

        public List<QualityData> GetProducedQualities()
        {
            return qualitiesGiven;
        }
        public int GetHeavenEquilibrium()
        {
            return heavenEquilibrium;
        }

        public int GetHellEquilibrium()
        {
            return hellEquilibrium;
        }
    }
}
