/*
 * Shows a short notification that hides itself: ShowNotification sets the text and timer and
 * activates the panel, and Update, which runs only while the panel is active, counts down and
 * deactivates it.
 */
using TMPro;
using UnityEngine;
using PELDATOR.Core;
namespace PELDATOR.UI
{
    public class MinorNotificationPanel : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI notification;
        private float currentTime;

        public void ShowNotification(string notification, float timeToClose)
        {
            currentTime = timeToClose;
            this.notification.text = notification;
            gameObject.SetActive(true);
            SoundManager.instance.ShowPopUp();
        }

        void Update()
        {
            currentTime -= Time.deltaTime;
            if (currentTime <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
