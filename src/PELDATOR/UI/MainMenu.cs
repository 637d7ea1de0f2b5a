/*
 * Switches between the main menu, objectives and credits panels, playing a click sound and the
 * matching music on each switch through the SoundManager singleton. PlayGame opens the objectives
 * panel with the heaven theme and a spoken objective. StartGame closes it, stops the voice clip
 * and raises OnGameStarted for listeners to begin the game.
 */
using UnityEngine;
using PELDATOR.UI;
using UnityEngine.SceneManagement;
using PELDATOR.Core;
namespace PELDATOR.UI
{
    public class MainMenu : MonoBehaviour
    {
        [SerializeField]
        private GameObject objectivesPanel;
        [SerializeField]
        private GameObject creditsPanel;
        [SerializeField]
        private GameObject mainMenuPanel;

        public event OnGameStarted OnGameStarted;

        public void Start()
        {
            objectivesPanel.SetActive(false);
            creditsPanel.SetActive(false);
            SoundManager.instance.PlayMenuTheme();
        }

        public void PlayGame()
        {
            SoundManager.instance.ButtonClicked();
            objectivesPanel.SetActive(true);
            mainMenuPanel.SetActive(false);
            creditsPanel.SetActive(false);
            SoundManager.instance.PlayHeavenTheme();
            SoundManager.instance.PlayGameObjective();
        }

        /// <summary>
        /// Leaves the objectives panel as it is; only Start and StartGame hide it.
        /// </summary>
        public void ReturnToMainMenu()
        {
            SoundManager.instance.ButtonClicked();
            mainMenuPanel.SetActive(true);
            creditsPanel.SetActive(false);
            SoundManager.instance.PlayMenuTheme();
        }

        public void StartGame()
        {
            SoundManager.instance.ButtonClicked();
            SoundManager.instance.StopCurrentVoiceClip();
            objectivesPanel.SetActive(false);
            OnGameStarted?.Invoke();
        }

        public void Credits()
        {
            SoundManager.instance.ButtonClicked();
            creditsPanel.SetActive(true);
            mainMenuPanel.SetActive(false);
            SoundManager.instance.PlayCreditsTheme();
        }

        public void Quit()
        {
            SoundManager.instance.ButtonClicked();
            // Application.Quit has no effect in the editor.
            Application.Quit();
        }
    }
}
