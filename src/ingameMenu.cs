using UnityEngine;
using UnityEngine.SceneManagement;

public class ingameMenu : MonoBehaviour
{
    public void SetPause() {
        PELDATOR.Core.SoundManager.instance.ButtonClicked();
        PELDATOR.Core.SoundManager.instance.InGamePause();
        // Stops every deltaTime-driven countdown, including construction and production timers.
        Time.timeScale = 0;
    }

    public void UnPause()
    {
        PELDATOR.Core.SoundManager.instance.ButtonClicked();
        // Always restores speed 1, overwriting any other time scale.
        Time.timeScale = 1;
    }

    public void ResetScene() {
        PELDATOR.Core.SoundManager.instance.ButtonClicked();
        // Time.timeScale outlives the scene load, so the pause is lifted before reloading.
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }
}
