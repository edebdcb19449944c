/*
 * Forwards a button press as a special-card click and destroys the button once its card object is
 * gone.
 */
using UnityEngine;

namespace CwtD
{
    public class PlaceholderSpecialCardButton : MonoBehaviour
    {
        public GameplayManager GameplayManager;
        public CardGameobject CardGameobject;

        private bool _initialized;

        public void Pressed()
        {
            GameplayManager.SpecialCardClicked(CardGameobject);
        }


        private void Update() 
        {
            if (CardGameobject != null)
            {
                _initialized = true;
            }

            // Until a card is first assigned, the button survives; a destroyed card compares equal
            // to null, and that then destroys the button.
            if (_initialized && CardGameobject == null)
            {
                Destroy(gameObject);
            }
        }
    }
}
