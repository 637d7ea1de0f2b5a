/*
 * Toggles a panel's visibility: the title GameObject is activated or deactivated, while each
 * button stays active and only its own and its children's Image components are enabled or
 * disabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class ButtonsPanel : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private Button[] buttons;

    public void SetPanelVisibilityPanel(bool visibility)
    {
        title.gameObject.SetActive(visibility);
        foreach (Button button in buttons)
        {
            button.GetComponent<Image>().enabled = visibility;
            Image[] imagesInChildren = button.GetComponentsInChildren<Image>();
            foreach(Image image in imagesInChildren)
            {
                image.enabled = visibility;
            }
        }
    }
}
