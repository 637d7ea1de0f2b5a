/*
 * Fills the end-of-game summary with the final totals and places the equilibrium slider.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PELDATOR.UI
{
    public class GameResultPanel : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI totalYears;
        [SerializeField] private TextMeshProUGUI souls;
        [SerializeField] private TextMeshProUGUI emphaty;
        [SerializeField] private TextMeshProUGUI purity;
        [SerializeField] private TextMeshProUGUI instinct;
        [SerializeField] private Slider slider;

        public void SetValues(int totalPoints, int souls, int emphaty, int purity, int instinct, int hellEquilibrium, int heavenEquilibrium, int totalEquilibrium)
        {
            // Only the year text is optional; the other text fields and the slider are used
            // without a check.
            if (totalYears != null)
            {
                totalYears.text = totalPoints.ToString() + " años";
            }

            this.souls.text = souls.ToString();
            this.emphaty.text = emphaty.ToString();
            this.purity.text = purity.ToString();
            this.instinct.text = instinct.ToString();
            // The range stays at least 1 on each side of zero; with heaven 3 and hell 5 the range
            // is -5 to 3 and the value is -2.
            slider.maxValue = Mathf.Max(heavenEquilibrium, 1);
            slider.minValue = Mathf.Min(-hellEquilibrium, -1);
            slider.value = heavenEquilibrium - hellEquilibrium;
        }
    }
}
