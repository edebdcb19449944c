using UnityEngine;

namespace CwtD
{
    /// <summary>
    /// The player's hand; lays out its cards every frame.
    /// </summary>
    public class PlayerHand : HandFunction
    {
        void Update()
        {
            UpdateGridLayout();
        }
    }
}
