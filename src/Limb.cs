/*
 * Names each head and hand of the player, friend, humans, devil and fiend, plus Nothing.
 */
namespace CwtD
{
    public enum Limb
    {
        Nothing,
        PlayerHead,
        FriendHead,
        HumanHandLeft,
        HumanHandRight,
        DevilHead,
        FiendHead,
        DevilHandLeft,
        DevilHandRight,
        FiendHandLeft,
        FiendHandRight,
        PlayerHandLeft,
        PlayerHandRight
    }
}
