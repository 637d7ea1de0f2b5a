/*
 * Writes the in-game counters and the equilibrium slider to the HUD. UpdateStat and UpdateQuality
 * each take one resource or quality entry and route its value to the matching text by enum value,
 * so callers can pass the items of a list one at a time. Unknown enum values change nothing.
 */
using PELDATOR.Helpers;
using PELDATOR.InGameResources;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PELDATOR.UI
{
    public class StatsPanel : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI daysText;
        [SerializeField] private TextMeshProUGUI soulsText;
        [SerializeField] private TextMeshProUGUI rocksText;
        [SerializeField] private TextMeshProUGUI energyText;
        [SerializeField] private TextMeshProUGUI emphatyText;
        [SerializeField] private TextMeshProUGUI instinctText;
        [SerializeField] private TextMeshProUGUI purityText;
        [SerializeField] private Slider sliderEquilibrium;

        /// <summary>
        /// Zero is the balance point: hell pulls the value negative and heaven positive, and each
        /// bound stays at least one unit from zero, so heaven 0 and hell 0 give a range of -1 to 1
        /// and a value of 0.
        /// </summary>
        public void SetEquilibriumBalance(int heavenEquilibrium, int hellEquilibrium)
        {
            sliderEquilibrium.minValue = Mathf.Min(-hellEquilibrium, -1);
            sliderEquilibrium.maxValue = Mathf.Max(heavenEquilibrium, 1);
            sliderEquilibrium.value = heavenEquilibrium - hellEquilibrium;
        }

        /// <summary>
        /// Shows a progress pair such as 12 / 50.
        /// </summary>
        public void SetSoulsText(int activeSouls, int totalSouls)
        {
            soulsText.text = string.Format("{0} / {1}", activeSouls, totalSouls);
        }

        public void SetDaysText(int passedDays, int totalDays)
        {
            daysText.text = string.Format("{0} / {1}", passedDays, totalDays);
        }
        private void SetRocksText(int rocks)
        {
            rocksText.text = string.Format("{0}", rocks);
        }

        private void SetEnergyText(int energy)
        {
            energyText.text = string.Format("{0}", energy);
        }

        private void SetEmphatyText(int emphaty)
        {
            emphatyText.text = string.Format("{0}", emphaty);
        }

        private void SetInstinctText(int instict)
        {
            instinctText.text = string.Format("{0}", instict);
        }

        private void SetPurityText(int purity)
        {
            purityText.text = string.Format("{0}", purity);
        }

        /// <summary>
        /// For souls the value is shown over soulsNeeedToWin; rocks and energy ignore the second
        /// argument.
        /// </summary>
        public void UpdateStat(ResourcesData neededResource, int soulsNeeedToWin)
        {
            switch (neededResource.constructionResources)
            {
                case ConstructionResourcesEnum.Souls: SetSoulsText(neededResource.value, soulsNeeedToWin); break;
                case ConstructionResourcesEnum.Rocks: SetRocksText(neededResource.value); break;
                case ConstructionResourcesEnum.Energy: SetEnergyText(neededResource.value); break;
                default: break;
            }
        }
        /// <summary>
        /// Routes like UpdateStat, but qualities show no target value.
        /// </summary>
        public void UpdateQuality(QualityData neededResource)
        {
            switch (neededResource.qualityEnum)
            {
                case QualityEnum.Emphaty: SetEmphatyText(neededResource.value); break;
                case QualityEnum.PrimalInstinct: SetInstinctText(neededResource.value); break;
                case QualityEnum.Purity: SetPurityText(neededResource.value); break;
                default: break;
            }
        }
    }
}
