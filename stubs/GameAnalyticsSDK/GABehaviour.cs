// Stand-in for the analytics SDK: only the behaviour names the game sends.
namespace GameAnalyticsSDK
{
    public enum GABehaviour
    {
        GABehaviourDidShowGameOverContent,
        GABehaviourDidAttackLikeButton,
    }
}
