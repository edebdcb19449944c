/*
 * Handles pointer events for one card object. Hovering a special card shows its description in a
 * scene-wide description box, and leaving it clears the box. Clicking sends the card to the
 * gameplay manager, by one route for special cards and another for the rest.
 */
using UnityEngine;

namespace CwtD
{
    public class Lexankorttitempupu : MonoBehaviour
    {
        private CardGameobject cardGameObject;
        public bool IsHighlighted = false;
        public bool isDiscarded = false;
        private SpecialCardDescription descriptionCreator;
        [SerializeField] private PlayerHand playerHand;
        [SerializeField] private RecoverInput recover;
        [SerializeField] private GameplayManager gp;

        private void Start()
        {
            cardGameObject = GetComponent<CardGameobject>();
            // The description box is found by object name; if it is missing, descriptionCreator
            // stays null and hovering or clicking a special card will throw.
            GameObject descriptionGameObject = GameObject.Find("SpecialCardDescription");
            if (descriptionGameObject != null)
            {
                descriptionCreator = descriptionGameObject.GetComponent<SpecialCardDescription>();
            }
        }

        public void HoverCard()
        {
            IsHighlighted = true;
            if (cardGameObject.isSpecialCard && IsHighlighted)
            {
                descriptionCreator.SetText(cardGameObject.GetDescription());
            }
        }

        public void HoverExit()
        {

            IsHighlighted = false;
            if (cardGameObject.isSpecialCard && IsHighlighted == false)
            {
                descriptionCreator.SetText(" ");
            }
        }

        public void ClickCard()
        {
            if(cardGameObject.isSpecialCard == false)
            {
                gp.RPSCardClicked(cardGameObject);
                IsHighlighted = false;

                isDiscarded = true;
                // isDiscarded was just set true, so this reduces to the interactable check, which
                // is read after the manager has handled the click.
                if (isDiscarded && cardGameObject.IsInteractable)
                {
                    recover.PickCard(cardGameObject);
                    isDiscarded = false;

                }

            }
            else
            {
                IsHighlighted = false;
                if (cardGameObject.isSpecialCard)
                {
                    descriptionCreator.SetText(" ");
                }
                // Replaces the serialized reference with a lookup by name on every special-card
                // click.
                gp = GameObject.Find("GameplayManager").GetComponent<GameplayManager>();
                gp.SpecialCardClicked(cardGameObject);
            }
        }
    }
}
