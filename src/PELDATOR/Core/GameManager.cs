/*
 * Switches between the main menu and the building round: Start shows only the menu, and the menu's
 * start event hides it and activates BuilderManager, whose OnEnable then hooks up its buttons.
 */
using PELDATOR.Helpers;
using PELDATOR.InGameResources;
using PELDATOR.UI;
using UnityEngine;

namespace PELDATOR.Core
{
    public class GameManager : MonoBehaviour
    {
        [SerializeField] MainMenu mainMenu;
        [SerializeField] BuilderManager builderManager;

        private void OnEnable()
        {
            mainMenu.OnGameStarted += OnGameStarted;
        }

        private void OnDisable()
        {
            mainMenu.OnGameStarted -= OnGameStarted;
        }

        private void OnGameStarted()
        {
            mainMenu.gameObject.SetActive(false);
            builderManager.gameObject.SetActive(true);
        }

        void Start()
        {
            mainMenu.gameObject.SetActive(true);
            builderManager.gameObject.SetActive(false);
        }

    }
}
