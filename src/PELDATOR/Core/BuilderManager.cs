/*
 * Runs one round of the building game: a frame clock turns real seconds into days, building
 * buttons drive a place-with-the-mouse mode, and placed buildings feed resources and qualities
 * back through their events. Resources and qualities live in lists seeded in Awake, are changed by
 * the subtract and add methods, and are mirrored into the stats panel after every change. Space
 * toggles between the heaven and hell realms, each with its own buttons, constructed list and
 * equilibrium total. When the day after the last one begins, the souls total decides victory or
 * defeat, time is frozen and OnGameEnded reports the result and score.
 */
using PELDATOR.Helpers;
using PELDATOR.Structures;
using PELDATOR.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace PELDATOR.Core
{
    public class BuilderManager : MonoBehaviour
    {
        [Space]
        [Header("Configuration")]
        [SerializeField] int soulsNeeedToWin;
        [SerializeField] int totalDays;
        /// <summary>
        /// Multiplies the quality sum in GetTotalPoints when currentEquilibrium lies within -2..2;
        /// totallyUnbalancedEquilibriumFactor applies outside that range.
        /// </summary>
        [SerializeField] float balancedEquilibriumFactor = 1.0f;
        [SerializeField] float middleUnbalancedEquilibriumFactor = 0.5f;
        [SerializeField] float totallyUnbalancedEquilibriumFactor = 0.5f;
        /// <summary>
        /// Real seconds that make up one in-game day; Update compares the accumulated frame time
        /// against it.
        /// </summary>
        [SerializeField] float realSecondsAsDays;
        /// <summary>
        /// The active realm; Update flips it on Space, but Start always opens on the heaven panel.
        /// </summary>
        [SerializeField] StructureTypeEnum currentStructureType;
        [SerializeField] float minorNotificationTime = 3;

        [SerializeField] StructureView hellCitadel;
        [SerializeField] StructureView heavenCitadel;

        [Space]
        [Header("UI")]
        [SerializeField] Button inGameButton;
        [SerializeField] ButtonsPanel heavenPanel;
        [SerializeField] ButtonsPanel hellPanel;
        [SerializeField] StatsPanel statsPanel;
        [SerializeField] GameResultPanel victoryPanel;
        [SerializeField] GameResultPanel defeatPanel;
        [SerializeField] ImportantNotificationPanel importantNotificationPanel;
        [SerializeField] MinorNotificationPanel minorNotificationPanel;

        [SerializeField] BuildingButton[] heavenButtons;
        [SerializeField] BuildingButton[] hellButtons;

        [SerializeField] TerrainSwitcher terrainSwitcher;

        [Space]
        [SerializeField] int passedDays;

        /// <summary>
        /// Current resource and quality totals; Awake replaces any inspector contents with exactly
        /// one entry per enum member, so the Find lookups by kind find an entry.
        /// </summary>
        [SerializeField] List<ResourcesData> actualResources;
        [SerializeField] List<QualityData> actualQualities;
        /// <summary>
        /// Heaven total minus hell total, recomputed in AddBuilding and used by GetTotalPoints.
        /// </summary>
        [SerializeField] int currentEquilibrium;

        private List<StructureView> heavenBuildingsConstructed;
        private List<StructureView> hellBuildingsConstructed;

        /// <summary>
        /// Placement state: buildingToPlacePrefab is the template chosen by a button, and
        /// hasInstanciated records that buildingInstanciated already holds the clone that follows
        /// the mouse, so Update creates only one clone per placement.
        /// </summary>
        private float currentTime;
        private bool isPlacing;
        private StructureView buildingToPlacePrefab;
        private bool hasInstanciated;
        private StructureView buildingInstanciated;

        /// <summary>
        /// While set, Update returns at once, stopping both the day clock and placement;
        /// OnResumeGame clears it.
        /// </summary>
        private bool isGamePaused;
        private int heavenEquilibrium;
        private int hellEquilibrium;
        /// <summary>
        /// Makes the souls-objective voice play only the first time souls reach soulsNeeedToWin.
        /// </summary>
        private bool hasInformedAboutSoulsObjective;

        public event OnGameEnded OnGameEnded;

        /// <summary>
        /// Seeds every resource and quality with its starting amount: 200 energy, 200 rocks, 0
        /// souls and 0 of each quality. Awake runs before Start, so the GetActualSouls call in
        /// Start finds the souls entry.
        /// </summary>
        private void Awake()
        {
            actualResources = new List<ResourcesData>();
            actualQualities = new List<QualityData>()
            {
                {new QualityData(InGameResources.QualityEnum.Emphaty, 0) },
                {new QualityData(InGameResources.QualityEnum.PrimalInstinct, 0) },
                {new QualityData(InGameResources.QualityEnum.Purity, 0) }
            };
            actualResources.Add(new ResourcesData(InGameResources.ConstructionResourcesEnum.Energy, 200));
            actualResources.Add(new ResourcesData(InGameResources.ConstructionResourcesEnum.Rocks, 200));
            actualResources.Add(new ResourcesData(InGameResources.ConstructionResourcesEnum.Souls, 0));
        }

        /// <summary>
        /// Resets the UI for a fresh round: heaven panel shown, result and notification panels
        /// hidden, the hell citadel hidden because the heaven realm is shown first, and every stat
        /// pushed to the stats panel.
        /// </summary>
        void Start()
        {
            EnableHeavenUI();
            isPlacing = false;
            statsPanel.SetSoulsText(GetActualSouls(), soulsNeeedToWin);
            statsPanel.SetDaysText(passedDays, totalDays);
            victoryPanel.gameObject.SetActive(false);
            defeatPanel.gameObject.SetActive(false);
            minorNotificationPanel.gameObject.SetActive(false);
            UpdateAvailableResources();
            currentTime = 0f;
            // The citadels start each realm's constructed list, so CheckPositionIsValid tests new
            // positions against them from the start.
            heavenBuildingsConstructed = new List<StructureView>()
            {
                heavenCitadel
            };
            hellBuildingsConstructed = new List<StructureView>()
            {
                hellCitadel
            };
            hellCitadel.SetBuildingVisibility(false);
            importantNotificationPanel.gameObject.SetActive(false);

            minorNotificationPanel.ShowNotification("Puedes presionar la barra espaciadora para cambiar de reino.", minorNotificationTime);

            InitializeAllValuesInUI();
        }

        /// <summary>
        /// Subscribes to the three events of every button in both realms; OnDisable removes the
        /// same handlers, so re-enabling the object does not register them twice.
        /// </summary>
        private void OnEnable()
        {
            foreach (BuildingButton buildingButton in heavenButtons)
            {
                buildingButton.OnBuildingUnderConstruction += OnBuildingUnderConstruction;
                buildingButton.OnBuildingConstructed += OnBuildingConstructed;
                buildingButton.OnBuildingReadyToPlace += OnBuildingReadyToPlace;
            }
            foreach (BuildingButton buildingButton in hellButtons)
            {
                buildingButton.OnBuildingUnderConstruction += OnBuildingUnderConstruction;
                buildingButton.OnBuildingConstructed += OnBuildingConstructed;
                buildingButton.OnBuildingReadyToPlace += OnBuildingReadyToPlace;
            }
        }

        private void OnDisable()
        {
            foreach (BuildingButton buildingButton in heavenButtons)
            {
                buildingButton.OnBuildingUnderConstruction -= OnBuildingUnderConstruction;
                buildingButton.OnBuildingConstructed -= OnBuildingConstructed;
                buildingButton.OnBuildingReadyToPlace -= OnBuildingReadyToPlace;
            }
            foreach (BuildingButton buildingButton in hellButtons)
            {
                buildingButton.OnBuildingUnderConstruction -= OnBuildingUnderConstruction;
                buildingButton.OnBuildingConstructed -= OnBuildingConstructed;
                buildingButton.OnBuildingReadyToPlace -= OnBuildingReadyToPlace;
            }
        }

        /// <summary>
        /// Each frame advances the day clock, then either moves the building being placed or, when
        /// not placing, listens for Space to switch realm. Nothing runs while isGamePaused is set;
        /// after the game ends Time.timeScale is 0, so deltaTime adds nothing and no more days
        /// pass.
        /// </summary>
        void Update()
        {
            if (isGamePaused)
                return;

            currentTime += Time.deltaTime;
            // A day passes once the accumulated time reaches realSecondsAsDays; the counter is
            // then set to 0 rather than reduced, so time beyond the threshold in that frame does
            // not carry over.
            if (currentTime >= realSecondsAsDays)
            {
                passedDays++;

                // Bells are indexed by day, so they play only for days 1..totalDays; the extra day
                // that ends the game gets none.
                if (passedDays <= totalDays)
                {
                    SoundManager.instance.PlayBells(passedDays);
                }

                currentTime = 0;
                statsPanel.SetDaysText(passedDays, totalDays);
                // The end check runs on the tick that makes passedDays exceed totalDays, for
                // example the sixth tick when totalDays is 5.
                if (passedDays > totalDays)
                {
                    CheckEndGameCondition();
                }
                else
                {
                    // Days left includes the current day: with totalDays 5, day 3 shows 3, day 4
                    // shows 2 and day 5 shows 1.
                    if (passedDays == 3)
                    {
                        minorNotificationPanel.ShowNotification("Quedan " + (totalDays - passedDays + 1) + " días para la creación.", minorNotificationTime);
                        SoundManager.instance.PlayTreeDaysLeft();
                    }
                    if (passedDays == 4)
                    {
                        minorNotificationPanel.ShowNotification("Quedan " + (totalDays - passedDays + 1) + " días para la creación.", minorNotificationTime);
                        SoundManager.instance.PlayTwoDaysLeft();
                    }
                    if (passedDays == 5)
                    {
                        minorNotificationPanel.ShowNotification("Quedan " + (totalDays - passedDays + 1) + " días para la creación.", minorNotificationTime);
                        SoundManager.instance.PlayLastDay();
                    }
                }
            }

            // Placement mode, entered from OnBuildingReadyToPlace and left on a valid click.
            if (isPlacing)
            {
                Vector3 positionOverTerrain = Utility.MouseToTerrainPosition();
                // The clone is created once, on the first placement frame, at the mouse's terrain
                // point and with the prefab's rotation.
                if (!hasInstanciated)
                {
                    buildingInstanciated = Instantiate(buildingToPlacePrefab, positionOverTerrain, buildingToPlacePrefab.transform.rotation);
                    buildingInstanciated.EnablePlacingBuildingEffect();
                    buildingInstanciated.isBeingPlaced = true;

                    hasInstanciated = true;
                }

                buildingInstanciated.transform.position = positionOverTerrain;
                // Validity is rechecked every frame after moving, and the clone's colour shows the
                // result.
                bool hasValidPosition = buildingInstanciated.HasValidPosition();

                buildingInstanciated.SetBuildingColorAvailabilityToPlace(hasValidPosition);

                // A left click commits only on a valid spot; AddBuilding still reads
                // buildingInstanciated and buildingToPlacePrefab, so it must run before a new
                // placement replaces them, and clearing isPlacing last ends placement mode.
                if (Input.GetMouseButtonDown(0) && hasValidPosition)
                {
                    buildingInstanciated.DisablePlacingBuildingEffect();

                    hasInstanciated = false;
                    buildingInstanciated.isBeingPlaced = false;

                    AddBuilding();

                    isPlacing = false;
                }
            }
            else
            {
                // Realm switching is only possible outside placement, so a building cannot change
                // realm while it follows the mouse; each switch swaps the button panel, plays the
                // terrain transition and changes the theme music.
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    if (currentStructureType == StructureTypeEnum.Heaven)
                    {
                        currentStructureType = StructureTypeEnum.Hell;
                        EnableHellUI();
                        terrainSwitcher.SwitchToHell();
                        SoundManager.instance.TransistFromHeavenToHell();
                    }
                    else
                    {
                        currentStructureType = StructureTypeEnum.Heaven;
                        EnableHeavenUI();
                        terrainSwitcher.SwitchToHeaven();
                        SoundManager.instance.TransistFromHellToHeaven();
                    }
                }
            }

        }


        /// <summary>
        /// Reports whether the point lies outside the collider bounds of every constructed building
        /// in the prefab's realm, returning false at the first hit. The bounds are axis-aligned
        /// boxes, so a point inside the box around a building but outside its actual shape still
        /// counts as taken.
        /// </summary>
        private bool CheckPositionIsValid(Vector3 positionOverTerrain)
        {
            bool isValidPosition = true;
            if (buildingToPlacePrefab.GetBuildingType() == StructureTypeEnum.Heaven)
            {
                foreach (StructureView heavenBuilding in heavenBuildingsConstructed)
                {
                    Collider buildingCollider = heavenBuilding.GetComponent<Collider>();
                    if (buildingCollider.bounds.Contains(positionOverTerrain))
                    {
                        return false;
                    }
                }
            }
            else
            {
                foreach (StructureView hellBuilding in hellBuildingsConstructed)
                {
                    Collider buildingCollider = hellBuilding.GetComponent<Collider>();
                    if (buildingCollider.bounds.Contains(positionOverTerrain))
                    {
                        return false;
                    }
                }
            }
            return isValidPosition;
        }

        /// <summary>
        /// Registers the just-placed clone: its production events are wired to AddResources and
        /// AddQualities so it feeds the totals from now on, and it joins its realm's list and
        /// equilibrium total. For example, heaven 7 and hell 4 give currentEquilibrium 3, which
        /// falls outside the balanced range used for scoring.
        /// </summary>
        private void AddBuilding()
        {
            buildingInstanciated.OnResourcesProduced += AddResources;
            buildingInstanciated.OnQualityProduced += AddQualities;

            if (buildingToPlacePrefab.GetBuildingType() == StructureTypeEnum.Heaven)
            {
                heavenBuildingsConstructed.Add(buildingInstanciated);
                heavenEquilibrium += buildingInstanciated.GetHeavenEquilibrium();
                SoundManager.instance.HeavenBuildingConstructed();
            }
            else
            {
                hellBuildingsConstructed.Add(buildingInstanciated);
                hellEquilibrium += buildingInstanciated.GetHellEquilibrium();
                SoundManager.instance.HellBuildingConstructed();
            }

            currentEquilibrium = heavenEquilibrium - hellEquilibrium;
            statsPanel.SetEquilibriumBalance(heavenEquilibrium, hellEquilibrium);
            
        }

        /// <summary>
        /// Enters placement mode with the chosen prefab and re-enables that realm's buttons, which
        /// OnBuildingUnderConstruction had disabled.
        /// </summary>
        private void OnBuildingReadyToPlace(StructureView buildingView)
        {
            isPlacing = true;
            buildingToPlacePrefab = buildingView;
            SetAllButtonsAvailability(buildingView, true);
        }

        /// <summary>
        /// Souls total; the souls entry is present because Awake seeds it.
        /// </summary>
        public int GetActualSouls()
        {
            return actualResources.Find(x => x.constructionResources == InGameResources.ConstructionResourcesEnum.Souls).value;
        }

        private void OnBuildingConstructed(StructureView structureView)
        {
        }

        /// <summary>
        /// Picks the button array of the structure's realm and passes the structure itself to each
        /// button along with the flag.
        /// </summary>
        private void SetAllButtonsAvailability(StructureView structureView, bool availability)
        {
            if (structureView.GetBuildingType() == StructureTypeEnum.Heaven)
            {
                foreach (BuildingButton buildingButton in heavenButtons)
                {
                    buildingButton.SetButtonInteractable(structureView, availability);
                }
            }
            else
            {
                foreach (BuildingButton buildingButton in hellButtons)
                {
                    buildingButton.SetButtonInteractable(structureView, availability);
                }
            }
        }

        /// <summary>
        /// Disables the realm's buttons and charges the building's cost as soon as construction
        /// starts, before the building is placed.
        /// </summary>
        private void OnBuildingUnderConstruction(StructureView buildingView)
        {
            SetAllButtonsAvailability(buildingView, false);
            SubstractResources(buildingView.GetNeededResources());
        }

        /// <summary>
        /// Called when the days run out: reaching soulsNeeedToWin souls wins regardless of
        /// qualities, otherwise the round is lost. Both branches freeze time with timeScale 0, play
        /// the balance theme and show one result panel; SetValues takes purity before primal
        /// instinct and hell equilibrium before heaven. Victory reports the computed score, defeat
        /// always reports 0.
        /// </summary>
        private void CheckEndGameCondition()
        {
            int actualEmphaty = actualQualities.Find(x => x.qualityEnum == InGameResources.QualityEnum.Emphaty).value;
            int actualPrimalInstinct = actualQualities.Find(x => x.qualityEnum == InGameResources.QualityEnum.PrimalInstinct).value;
            int actualPurity = actualQualities.Find(x => x.qualityEnum == InGameResources.QualityEnum.Purity).value;
            if (GetActualSouls() >= soulsNeeedToWin)
            {
                Time.timeScale = 0;

                SoundManager.instance.PlayBalanceTeheme();
                SoundManager.instance.PlayVictorySfx();
                SoundManager.instance.PlayVictoryVoice();

                int totalPoints = GetTotalPoints();
                victoryPanel.gameObject.SetActive(true);
                victoryPanel.GetComponent<GameResultPanel>().SetValues(totalPoints, GetActualSouls(), actualEmphaty, actualPurity, actualPrimalInstinct, hellEquilibrium, heavenEquilibrium, currentEquilibrium);

                OnGameEnded?.Invoke(true, totalPoints);
            }
            else
            {
                Time.timeScale = 0;

                SoundManager.instance.PlayBalanceTeheme();
                SoundManager.instance.PlayDefeatSfx();
                SoundManager.instance.PlayTryAgain();


                defeatPanel.gameObject.SetActive(true);
                defeatPanel.GetComponent<GameResultPanel>().SetValues(0, GetActualSouls(), actualEmphaty, actualPurity, actualPrimalInstinct, hellEquilibrium, heavenEquilibrium, currentEquilibrium);

                OnGameEnded?.Invoke(false, 0);
            }
        }

        /// <summary>
        /// Score is the sum of all quality values; qualities may be negative, so the score can be
        /// too. For example, 10 + 4 - 2 = 12, scaled by the balanced factor when currentEquilibrium
        /// (heaven minus hell) is between -2 and 2.
        /// </summary>
        private int GetTotalPoints()
        {
            int totalPoints = 0;

            foreach (QualityData actualQuality in actualQualities)
            {
                totalPoints += actualQuality.value;
            }

            // Outside -2..2 the unbalanced factor applies; the product is cast to int, which
            // truncates toward zero, e.g. 12 * 0.5 gives 6 and -3 * 0.5 = -1.5 becomes -1.
            if (currentEquilibrium <= 2 && currentEquilibrium >= -2)
            {
                return (int)(totalPoints * balancedEquilibriumFactor);
            }
            else
            {
                return (int)(totalPoints * totallyUnbalancedEquilibriumFactor);
            }
        }

        /// <summary>
        /// Exactly one realm's button panel is visible at a time.
        /// </summary>
        private void EnableHeavenUI()
        {
            heavenPanel.SetPanelVisibilityPanel(true);
            hellPanel.SetPanelVisibilityPanel(false);
        }
        private void EnableHellUI()
        {
            heavenPanel.SetPanelVisibilityPanel(false);
            hellPanel.SetPanelVisibilityPanel(true);

        }

        /// <summary>
        /// Pushes the current resource list to every button of both realms, including the hidden
        /// one.
        /// </summary>
        private void UpdateAvailableResources()
        {
            foreach (BuildingButton buildingButton in heavenButtons)
            {
                buildingButton.UpdateAvailableResources(actualResources);

            }
            foreach (BuildingButton buildingButton in hellButtons)
            {
                buildingButton.UpdateAvailableResources(actualResources);
            }
        }


        #region Resoures

        /// <summary>
        /// Deducts each listed cost from the matching total, clamping at zero: 200 rocks minus a
        /// 250 cost leaves 0, not -50. Reaching exactly 0 plays that resource's depletion voice and
        /// notification, and each changed total is sent to the stats panel.
        /// </summary>
        private void SubstractResources(List<ResourcesData> buildingViewResources)
        {
            foreach (ResourcesData neededResource in buildingViewResources)
            {
                ResourcesData actualResource = actualResources.Find(x => x.constructionResources == neededResource.constructionResources);
                actualResource.value = Mathf.Max(0, (actualResource.value - neededResource.value));
                switch (neededResource.constructionResources)
                {
                    case InGameResources.ConstructionResourcesEnum.Souls:
                        if (actualResource.value == 0)
                        {
                            SoundManager.instance.PlaySoulsDepleted();
                            minorNotificationPanel.ShowNotification("No te quedan almas", minorNotificationTime);
                        }
                        break;
                    case InGameResources.ConstructionResourcesEnum.Rocks:

                        if (actualResource.value == 0)
                        {
                            SoundManager.instance.PlayRockDepleted();
                            minorNotificationPanel.ShowNotification("No te queda piedra", minorNotificationTime);
                        }
                        break;
                    case InGameResources.ConstructionResourcesEnum.Energy:
                        if (actualResource.value == 0)
                        {
                            SoundManager.instance.PlayEnergyDepleted();
                            minorNotificationPanel.ShowNotification("No te queda energía", minorNotificationTime);
                        }
                        break;
                    default:
                        break;
                }

                statsPanel.UpdateStat(actualResource, soulsNeeedToWin);
            }
        }

        /// <summary>
        /// Adds a building's output to the matching totals; the clamp keeps a total from dropping
        /// below zero if an amount is negative.
        /// </summary>
        private void AddResources(List<ResourcesData> buildingViewResources)
        {
            foreach (ResourcesData neededResource in buildingViewResources)
            {
                ResourcesData actualResource = actualResources.Find(x => x.constructionResources == neededResource.constructionResources);
                actualResource.value = Mathf.Max(0, (actualResource.value + neededResource.value));

                // The objective voice is tied to the first time souls reach the target: with a
                // target of 100, going from 95 to 105 triggers it once, and later crossings stay
                // silent.
                if(!hasInformedAboutSoulsObjective && neededResource.constructionResources == InGameResources.ConstructionResourcesEnum.Souls
                    && actualResource.value >= soulsNeeedToWin)
                {
                    SoundManager.instance.PlaySoulObjectiveDone();
                    hasInformedAboutSoulsObjective = true;
                }

                statsPanel.UpdateStat(actualResource, soulsNeeedToWin);
            }
        }

        /// <summary>
        /// Adds produced quality amounts without clamping, so qualities can fall below zero and
        /// lower the score.
        /// </summary>
        private void AddQualities(List<QualityData> qualities)
        {
            foreach (var neededResource in qualities)
            {
                QualityData actualQuality = actualQualities.Find(x => x.qualityEnum == neededResource.qualityEnum);
                actualQuality.value = (actualQuality.value + neededResource.value);

                statsPanel.UpdateQuality(actualQuality);
            }
        }

        /// <summary>
        /// Sends every starting resource and quality to the stats panel so it shows values before
        /// any change arrives.
        /// </summary>
        private void InitializeAllValuesInUI()
        {
            foreach (var resource in actualResources)
            {
                statsPanel.UpdateStat(resource, soulsNeeedToWin);
            }
            foreach (var quality in actualQualities)
            {
                statsPanel.UpdateQuality(quality);
            }
        }
        #endregion

        /// <summary>
        /// Clears the pause flag so Update runs again and restores timeScale to 1, undoing the
        /// freeze that CheckEndGameCondition applies.
        /// </summary>
        private void OnResumeGame()
        {
            isGamePaused = false;
            Time.timeScale = 1;
        }
    }
}
