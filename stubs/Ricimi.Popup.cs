// Stand-in for Ricimi's Popup, a bought UI asset that no registry serves: Open alone.
using UnityEngine;

namespace Ricimi
{
    public class Popup : MonoBehaviour
    {
        // Shows the popup at full scale.
        public void Open()
        {
            transform.localScale = Vector3.one;
        }
    }
}
