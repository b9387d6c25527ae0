/*
 * Turns a ResponeCode into the Chinese message text that ServerRespone places in Msg, both in its
 * code-taking constructor and in SetCode. The lookup is a single switch with no formatting
 * arguments, so each code always maps to the same fixed sentence. Several failure codes share
 * identical wording, so clients that need to act on a specific failure should compare ResponeCode
 * rather than Msg.
 */
using LineDatabase.Model;

namespace LineWebApi.PG
{
    /// <summary>
    /// 錯誤表
    /// </summary>
    public static class ResponeCodeMsg
    {
        /// <summary>
        /// Any code without a case falls through to the final return and produces an empty message,
        /// so a newly added code shows a blank Msg until it gets its own case here.
        /// </summary>
        public static string GetMsg(ResponeCode code)
        {
            switch (code)
            {
                // The success group covers generic success, a login that created a new user, and a
                // login from a newly bound device.
                case ResponeCode.Succeed:
                    return "操作成功";
                case ResponeCode.Succeed_Login_NewUser:
                    return "登录成功";
                case ResponeCode.Succeed_Login_BindNewMechine:
                    return "新设备登录成功";

                case ResponeCode.Fail:
                    return "操作失败";
                // Unknown login failure and plain login failure return the same text, so Msg alone
                // cannot tell them apart.
                case ResponeCode.Fail_Login_Unknow:
                    return "登录失败";
                case ResponeCode.Fail_Login:
                    return "登录失败";

                case ResponeCode.Fail_Validate_NickName:
                    return "昵称无效";
                case ResponeCode.Fail_Validate_MechineIds:
                    return "设备无效";

                case ResponeCode.Fail_NickName_AlreadyExist:
                    return "昵称已存在";

                case ResponeCode.Fail_Unknow:
                    return "未知异常";

                case ResponeCode.Fail_UserNotFind:
                    return "用户不存在";

                case ResponeCode.Fail_MapNotFind:
                    return "无效地图GUID";
                case ResponeCode.Fail_CantGetMap:
                    return "没有匹配到适合的地图";
                // Gold and diamond shortfalls use separate codes and separate texts.
                case ResponeCode.Fail_ResourcesNotEngnore_Gold:
                    return "金币不足";
                case ResponeCode.Fail_ResourcesNotEngnore_Diamond:
                    return "钻石不足";

                case ResponeCode.Fail_Validate_MapConfig:
                    return "无效的地图配置";

                case ResponeCode.Fail_NotLogin:
                    return "尚未登录";

                case ResponeCode.Fail_HttpNotConnect:
                    return "连接服务器失败";
                case ResponeCode.Fail_ItemAlreadyBuy:
                    return "商品已购买，无法重复购买";

                case ResponeCode.Fail_AdTimesOver:
                    return "今日广告次数已经达到上限";

                case ResponeCode.Fail_OrderNotFind:
                    return "没有相应的订单";
                case ResponeCode.Fail_OrderUserNotMatch:
                    return "订单和用户信息不匹配";
                case ResponeCode.Fail_NoRuneCostConfig:
                    return "没有相应的符文信息配置";

                case ResponeCode.Fail_UserNotMatch:
                    return "用户不匹配";

                // Map-state failures: the map is outdated, fully plundered, or currently too busy,
                // followed by game-not-found, timeout loss, someone already playing, and map
                // already played.
                case ResponeCode.Fail_MapTimeout:
                    return "地图过时";
                case ResponeCode.Fail_MapExhaust:
                    return "地图被掠夺干净";
                case ResponeCode.Fail_MapWaiting:
                    return "地图当前过于火爆，请稍后再试";
                case ResponeCode.Fail_GameNotFound:
                    return "游戏没有找到";
                case ResponeCode.Fail_OverTime:
                    return "游戏超时判负";
                case ResponeCode.Fail_SomebodyPlaying:
                    return "有人正在游戏中";
                case ResponeCode.Fail_MapAlreadyPlay:
                    return "地图已经玩过，不可重复玩";

                case ResponeCode.Fail_NoAnyRewardMap:
                    return "没有任何悬赏地图";
                case ResponeCode.Fail_RewardMapLogicError:
                    return "游戏逻辑错误";
                case ResponeCode.Fail_UploadTimeLimit:
                    return "悬赏地图没有达到下次上传时间";
                case ResponeCode.Fail_RewardMapCantUpload:
                    return "悬赏地图处在不可上传的状态";
                case ResponeCode.Fail_Rewarding:
                    return "悬赏地图悬赏中";
                case ResponeCode.Fail_RewardNotStart:
                    return "悬赏地图尚未开始悬赏";
                // This text is identical to the one returned for Fail_ClaimedDiamondReward below.
                case ResponeCode.Fail_AlreadyClaim:
                    return "已经领取过奖励了";
                case ResponeCode.Fail_RewardMapNeedClaimReward:
                    return "悬赏地图现在可以领取奖励了";

                case ResponeCode.Fail_ClaimedDiamondReward:
                    return "已经领取过奖励了";

                case ResponeCode.Fail_LoginPasswordNotMatch:
                    return "账号密码不匹配";
            }
            // Reached only for codes not listed above.
            return string.Empty;
        }
    }
}
