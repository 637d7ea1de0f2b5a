/*
 * Runs one placed or placeable building in the scene, taking all its settings from a StructureData
 * asset. While not paused or being destroyed, Update counts down the production period, raises the
 * resource and quality events each time it elapses, then restarts. Trigger callbacks keep lists of
 * overlapping same-type buildings and environment limits, which HasValidPosition reads during
 * placement. The placing methods swap between the preview and placed models and tint the preview.
 */
using PELDATOR.Helpers;
using System.Collections.Generic;
using UnityEngine;

namespace PELDATOR.Structures
{
    public class StructureView : MonoBehaviour
    {
        [SerializeField] private StructureData buildingData;
        [SerializeField] private Collider buildingCollider;
        [SerializeField] private GameObject buildingWhenPlacing;
        [SerializeField] private GameObject buildingPlaced;
        [SerializeField] private GameObject createBuildingEffect;
        /// <summary>
        /// Seconds left until the next production, reset to the full period in Start and after each
        /// production.
        /// </summary>
        private float currentTime;
        private bool isPaused;
        private bool isBeingDestroyed;
        /// <summary>
        /// Read by worldChangeScript, which leaves the render object's visibility alone while this
        /// is true.
        /// </summary>
        public bool isBeingPlaced;
        private List<StructureView> buildingsCollisioning;
        private List<GameObject> limitsCollisioning;
        private Renderer[] placingRenderers;
        /// <summary>
        /// Original deployColor, restored when a position becomes valid again after being shown
        /// red.
        /// </summary>
        private Color placingColor;

        public event OnResourcesProduced OnResourcesProduced;
        public event OnQualityProduced OnQualityProduced;
        public event OnBuildingDestroyed OnBuildingDestroyed;

        /// <summary>
        /// The collider found here replaces any serialized reference. Preview renderers and their
        /// colour are read only for placeable buildings, whose preview model is
        /// buildingWhenPlacing.
        /// </summary>
        private void Awake()
        {
            buildingCollider = GetComponent<Collider>();
            if (buildingData.IsPlaceable())
            {
                placingRenderers = buildingWhenPlacing.GetComponentsInChildren<Renderer>();
                // Every preview renderer is later tinted back to this single colour, taken from
                // the first one's deployColor shader property.
                placingColor = placingRenderers[0].material.GetColor("deployColor");
            }
       }

        void Start()
        {
            isPaused = false;
            isBeingDestroyed = false;
            currentTime = buildingData.GetTimeToProduceResources();
            buildingsCollisioning = new List<StructureView>();
            limitsCollisioning = new List<GameObject>();
            if (buildingData.IsPlaceable())
            {
                buildingWhenPlacing.SetActive(true);
                buildingPlaced.SetActive(false);
            }
        }

        /// <summary>
        /// Accessing renderer.material gives each renderer its own material instance, so the tint
        /// does not reach other buildings sharing the material.
        /// </summary>
        public void SetBuildingColorAvailabilityToPlace(bool availableToPlace)
        {
            if (availableToPlace)
            {
                foreach (Renderer renderer in placingRenderers)
                {
                    renderer.material.SetColor("deployColor", placingColor);
                }
            }
            else
            {
                foreach (Renderer renderer in placingRenderers)
                {
                    renderer.material.SetColor("deployColor", Color.red);
                }
            }
        }
        public void EnablePlacingBuildingEffect()
        {
            buildingWhenPlacing.SetActive(true);
            buildingPlaced.SetActive(false);
        }
        /// <summary>
        /// The reverse of EnablePlacingBuildingEffect, except that the creation effect is only
        /// turned on here.
        /// </summary>
        public void DisablePlacingBuildingEffect()
        {
            buildingWhenPlacing.SetActive(false);
            buildingPlaced.SetActive(true);
            createBuildingEffect.SetActive(true);
        }
        /// <summary>
        /// Falls back to the GameObject name when the asset has no name, so a button label still
        /// gets text.
        /// </summary>
        public string GetBuildingName() {
            if (string.IsNullOrEmpty(buildingData.GetBuildingName()))
            {
                return gameObject.name;
            }
            return buildingData.GetBuildingName();
        }

        void Update()
        {
            if (!isPaused)
            {
                if (!isBeingDestroyed)
                {
                    currentTime -= Time.deltaTime;

                    // At most one production happens per frame, and the overshoot is discarded:
                    // with a 5 s period and a frame ending at -0.05, the timer restarts at 5, not
                    // 4.95.
                    if (currentTime <= 0)
                    {
                        OnResourcesProduced?.Invoke(buildingData.GetProducedResources());
                        OnQualityProduced?.Invoke(buildingData.GetProducedQualities());
                        currentTime = buildingData.GetTimeToProduceResources();
                    }
                }
            }
        }

        public string GetBuildingDescription()
        {
            return buildingData.GetDescription();
        }

        public float GetBuildingConstructionTime()
        {
            return buildingData.GetConstructionTime();
        }

        public StructureTypeEnum GetBuildingType()
        {
            return buildingData.GetBuildingType();
        }

        /// <summary>
        /// Toggles rather than sets, and does not check CanBuildingBePaused.
        /// </summary>
        public void PauseUnPauseBuilding()
        {
            isPaused = !isPaused;
        }

        public bool CanBuildingBePaused()
        {
            return buildingData.CanBePaused();
        }

        public int GetHeavenEquilibrium()
        {
            return buildingData.GetHeavenEquilibrium();
        }

        public int GetHellEquilibrium()
        {
            return buildingData.GetHellEquilibrium();
        }

        public List<ResourcesData> GetNeededResources()
        {
            return buildingData.GetConstructionResources();
        }

        /// <summary>
        /// Raises the event before flagging and only stops production; the GameObject and collider
        /// are left as they are.
        /// </summary>
        public void DestroyBuilding()
        {
            OnBuildingDestroyed?.Invoke();
            isBeingDestroyed = true;
        }

        public void SetBuildingVisibility(bool visibility)
        {
            buildingCollider.enabled = visibility;
        }

        /// <summary>
        /// True only while no environment limit and no building of the same type overlaps;
        /// buildings of other types may overlap. The null checks cover calls before Start creates
        /// the lists.
        /// </summary>
        public bool HasValidPosition()
        {
            return (limitsCollisioning == null || limitsCollisioning.Count == 0) && (buildingsCollisioning == null || buildingsCollisioning.Count == 0);
        }


        private void OnTriggerEnter(Collider other)
        {
            StructureView otherBuilding = other.gameObject.GetComponent<StructureView>();
            // Each collider is counted at most once; buildings of other types fall through to the
            // limit check and are ignored unless tagged EnvironmentLimit.
            if (otherBuilding != null && other.tag.Equals("Building") && otherBuilding.GetBuildingType() == GetBuildingType() && !buildingsCollisioning.Contains(otherBuilding))
            {
                buildingsCollisioning.Add(otherBuilding);
            }
            else if (other.tag.Equals("EnvironmentLimit") && !limitsCollisioning.Contains(other.gameObject))
            {
                limitsCollisioning.Add(other.gameObject);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            StructureView otherBuilding = other.gameObject.GetComponent<StructureView>();
            if (otherBuilding != null && other.tag.Equals("Building") && otherBuilding.GetBuildingType() == GetBuildingType() && buildingsCollisioning.Contains(otherBuilding))
            {
                buildingsCollisioning.Remove(otherBuilding);
            }
            else if (other.tag.Equals("EnvironmentLimit") && limitsCollisioning.Contains(other.gameObject))
            {
                limitsCollisioning.Remove(other.gameObject);
            }
        }
    }
}
