using UnityEngine;

namespace CwtD
{
    /// <summary>
    /// Base of the hands: lays the hand's cards out in a row and moves cards between the hand, the
    /// played-card spot and the discarded pile.
    /// </summary>
    public class HandFunction : MonoBehaviour
    {
        public bool devilTurnBottleNeck;
        protected bool recoveryInProgress;

        [SerializeField] protected float spacing = 0.18f;
        [SerializeField] protected float spacingLerpSpeed = 5f;
        [SerializeField] protected GameObject playedCardPos;
        [SerializeField] protected GameObject cheeseHandPos;
        [SerializeField] protected GameplayManager gp;
        [SerializeField] protected CheeseInput cheeseInput;
        [SerializeField] private DiscardedCards discardedCards;

        /// <summary>
        /// Lays the child cards in a row along the local x axis, spacing apart, centred.
        /// </summary>
        public void UpdateGridLayout()
        {
            int count = transform.childCount;
            for (int i = 0; i < count; i++)
            {
                transform.GetChild(i).SetLocalPositionAndRotation(Vector3.right * ((i - (count - 1) / 2f) * spacing), Quaternion.identity);
            }
            recoveryInProgress = false;
        }

        /// <summary>
        /// The hand's own collider is off while the cards are spread, so the pointer reaches them.
        /// </summary>
        public void HandColliderManager()
        {
            GetComponent<Collider>().enabled = spacing <= 0f;
        }

        public void PlayCard(CardGameobject card)
        {
            card.transform.SetParent(playedCardPos.transform);
            card.IsInteractable = false;
            card.GetComponent<Collider>().enabled = false;
            card.MoveTo(Vector3.zero, Vector3.zero, true);
        }

        public void DiscardCard(CardGameobject card)
        {
            card.transform.parent = null;
            card.IsInteractable = false;
            discardedCards.PutCardToSide(card);
        }

        public void RecoverCard(CardGameobject card)
        {
            recoveryInProgress = true;
            card.transform.SetParent(transform);
            card.IsInteractable = true;
        }
    }
}
