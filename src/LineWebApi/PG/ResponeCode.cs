/*
 * Numbers the outcomes of a server request: three success codes counting up from 0, then failure
 * codes counting up from 800 in declaration order.
 */
namespace LineWebApi.PG
{
    /// <summary>
    /// Result of a server request: every Succeed code is below 800, every Fail code 800 or above
    /// (ServerRespone.AnyError).
    /// </summary>
    public enum ResponeCode
    {
        Succeed = 0,
        /// <summary>
        /// Takes the next number after Succeed, so this is 1 and Succeed_Login_BindNewMechine is 2.
        /// </summary>
        Succeed_Login_NewUser,
        Succeed_Login_BindNewMechine,
        /// <summary>
        /// Each later member takes the next number, so Fail_Login_Unknow is 801 and
        /// Fail_LoginPasswordNotMatch is 837. Inserting or reordering a member here renumbers every
        /// code after it, so numbers saved before the change would read as different codes.
        /// </summary>
        Fail = 800,
        Fail_Login_Unknow,
        Fail_Login,
        Fail_Validate_NickName,
        Fail_Validate_MechineIds,
        Fail_NickName_AlreadyExist,
        Fail_Unknow,
        Fail_UserNotFind,
        Fail_MapNotFind,
        Fail_CantGetMap,
        Fail_ResourcesNotEngnore_Gold,
        Fail_ResourcesNotEngnore_Diamond,
        Fail_Validate_MapConfig,
        Fail_NotLogin,
        Fail_HttpNotConnect,
        Fail_ItemAlreadyBuy,
        Fail_AdTimesOver,
        Fail_OrderNotFind,
        Fail_OrderUserNotMatch,
        Fail_NoRuneCostConfig,
        Fail_UserNotMatch,
        Fail_MapTimeout,
        Fail_MapExhaust,
        Fail_MapWaiting,
        Fail_GameNotFound,
        Fail_OverTime,
        Fail_SomebodyPlaying,
        Fail_MapAlreadyPlay,
        Fail_NoAnyRewardMap,
        Fail_RewardMapLogicError,
        Fail_UploadTimeLimit,
        Fail_RewardMapCantUpload,
        Fail_Rewarding,
        Fail_RewardNotStart,
        Fail_AlreadyClaim,
        Fail_RewardMapNeedClaimReward,
        Fail_ClaimedDiamondReward,
        Fail_LoginPasswordNotMatch,
    }
}
