/*
 * Response holding a GameUser and the RewardMap, a Map subclass, that is being played.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;
using LineDatabase.Model;

namespace LineWebApi.PG.Respone
{
    public class PlayRewardMapRespone
    {
        public GameUser User;
        public RewardMap PlayingMap;
    }
}
