using UnityEngine;

namespace PELDATOR.UI
{
    /// <summary>
    /// Panel for important notices. BuilderManager hides it when a match starts.
    /// </summary>
    public class ImportantNotificationPanel : MonoBehaviour
    {
    }
}
