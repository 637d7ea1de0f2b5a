/*
 * Drives one build-menu button through two stages. A first click starts a timed construction shown
 * by a shrinking overlay, and when it ends the button becomes ready, so the next click raises the
 * event to place the building. Between constructions, Update enables the button only if it is
 * ready to place, or if the known resources cover the cost and SetButtonInteractable last allowed
 * it. Resources come from UpdateAvailableResources, and hovering shows the building description in
 * a tooltip above the button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using PELDATOR.Core;
using PELDATOR.UI;
using PELDATOR.Helpers;
using PELDATOR.Structures;

namespace PELDATOR.UI
{
    public class BuildingButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Button button;
        [SerializeField] private GameObject tooltip;
        [SerializeField] private TextMeshProUGUI tooltipText;
        [SerializeField] private StructureView buildingView;
        [SerializeField] private Text buttonName;
        [SerializeField] private Image underConstructionEffect;
        /// <summary>
        /// Seconds of construction left, counting down from the building's construction time while
        /// underConstruction is true.
        /// </summary>
        private float constructionTime;
        private bool underConstruction;
        private bool isReadyToPlace;
        private List<ResourcesData> actualResources;
        private bool isButtonAvailable;

        public event OnBuildingUnderConstruction OnBuildingUnderConstruction;
        public event OnBuildingConstructed OnBuildingConstructed;
        public event OnBuildingReadyToPlace OnBuildingReadyToPlace; 
        void Start()
        {
            buttonName.text = buildingView.GetBuildingName();

            button.onClick.AddListener(() => BuildingSelected());
            underConstructionEffect.gameObject.SetActive(false);
            isButtonAvailable = true;
        }

        // Update is called once per frame
        void Update()
        {
            if (underConstruction)
            {
                button.interactable = false;
                constructionTime -= Time.deltaTime;
                // The overlay's vertical scale is the remaining fraction: with 10 s total and 4 s
                // left it is 0.4, and it reaches 0 at the end.
                underConstructionEffect.transform.localScale = new Vector3(underConstructionEffect.transform.localScale.x, GetRemaingConstructionTime() );
                
                if (constructionTime <= 0)
                {
                    underConstructionEffect.gameObject.SetActive(false);
                    // Finishing sets isReadyToPlace, so the next click places rather than builds.
                    SoundManager.instance.PlayBuildingConstructed();
                    underConstruction = false;
                    button.interactable = true;
                    isReadyToPlace = true;
                    OnBuildingConstructed?.Invoke(buildingView); 
                }
            }
            else
            {
                // A ready building stays selectable without resources, since its cost is not
                // checked here before placing.
                if (isReadyToPlace || (HasNeededResources() && isButtonAvailable)) 
                {
                    SetButtonAvailable(true);
                }
                else
                {
                    SetButtonAvailable(false);
                }
            }
        }

        private float GetRemaingConstructionTime()
        {
            // Clamped at 0 because the last frame can take constructionTime below zero.
            return Mathf.Max(0, constructionTime / buildingView.GetBuildingConstructionTime());
        }
        /// <summary>
        /// The return keeps a build click from also raising the placing event; the placing path
        /// clears isReadyToPlace so that the following click starts a new construction.
        /// </summary>
        public void BuildingSelected()
        {
            PELDATOR.Core.SoundManager.instance.ButtonClicked();
            if (!isReadyToPlace)//trying to build a building
            {
                constructionTime = buildingView.GetBuildingConstructionTime();
                underConstruction = true;
                underConstructionEffect.transform.localScale = new Vector3(1, 1);
                underConstructionEffect.gameObject.SetActive(true);
                PELDATOR.Core.SoundManager.instance.PlayBuildingUnderConstruction();
                OnBuildingUnderConstruction?.Invoke(buildingView);
                return;
            }

            //placing a building
            isReadyToPlace = false;
            OnBuildingReadyToPlace?.Invoke(buildingView);
        }

        /// <summary>
        /// The stored flag also gates Update's resource check. When false, only a button for a
        /// different structure is disabled at once; for the same structure, Update disables it on a
        /// later frame unless it is ready to place.
        /// </summary>
        public void SetButtonInteractable(StructureView structureView, bool available)
        {
            isButtonAvailable = available;
            if (available)//modifiedBuilding has needed resources
                SetButtonAvailable(true);
            else if (buildingView != structureView)//modifiedBuilding hasn't needed resources and isn't being placed
                SetButtonAvailable(false);
        }

        private void SetButtonAvailable(bool available)
        {
            button.enabled = available;
            button.interactable = available;
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            RectTransform rect = gameObject.GetComponent<RectTransform>();
            tooltip.transform.position = new Vector3(transform.position.x, transform.position.y + (rect.rect.height / 1.2f));
            tooltip.SetActive(true);
            tooltipText.text = buildingView.GetBuildingDescription();
        }

        /// <summary>
        /// Compares each needed amount with the entry of the same type in actualResources and stops
        /// at the first shortfall; an empty cost list counts as affordable.
        /// UpdateAvailableResources must have run first.
        /// </summary>
        private bool HasNeededResources()
        {
            bool hasNeededResources = true;
            foreach(var resourceNeeded in buildingView.GetNeededResources())
            {
                ResourcesData currentResource = actualResources.Find(x => x.constructionResources == resourceNeeded.constructionResources);
                if (resourceNeeded.value > currentResource.value)
                {
                    hasNeededResources = false;
                    break;
                }
            }
            return hasNeededResources;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            tooltip.SetActive(false);
        }

        public void UpdateAvailableResources(List<ResourcesData> actualResources) 
        {
            // Keeps the caller's list by reference, so HasNeededResources sees later changes to it
            // without another call.
            this.actualResources = actualResources;
        }
    }
}
