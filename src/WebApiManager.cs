/*
 * Wraps the game's server calls as static methods: each builds a typed request, sends it through
 * WebApiHelper.SendPost and hands the reply to the caller's callbacks. The logged-in user is held
 * in the shared static CurrentModel. Most calls read its Guid and first pass CheckLogin, which
 * reports a not-logged-in response to onError instead of sending anything. When a reply carries a
 * GameUser, ApplyMyUser stores it in CurrentModel and pushes it into GameData before the caller's
 * callback runs, so callbacks already see the updated state. Some calls branch on
 * GameData.GameModel to choose the request code, mode or chat key. Awake registers the component
 * as Instance, which the two polling coroutines need in order to start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.zScripts;
using LineDatabase.Model;
using LineWebApi.PG;
using LineWebApi.PG.Request;
using LineWebApi.PG.Respone;
using Newtonsoft.Json;
using UnityEngine;

// ReSharper disable InconsistentNaming
public class WebApiManager : MonoBehaviour
{
    /// <summary>
    /// The user as last returned by the server, with null meaning nobody is logged in. ApplyMyUser
    /// replaces it as a whole, and requests read its Guid to identify the player.
    /// </summary>
    public static GameUser CurrentModel;
    /// <summary>
    /// Set in Awake and used only to start coroutines from static code.
    /// </summary>
    public static WebApiManager Instance;
    /// <summary>
    /// True once any login or user-returning call has stored a user.
    /// </summary>
    public static bool HasLogin => CurrentModel != null;

    public Action ErrorHandler;

    public void Awake()
    {
        // ForceUpdateRank and CheckOrder call Instance.StartCoroutine, so a WebApiManager must
        // have run Awake first; while none has, Instance is null and those calls throw
        // NullReferenceException.
        Instance = this;
    }

    public void Start()
    {
    }

    public static bool AnyLogin()
    {
        // Same test as HasLogin, offered as a method.
        return CurrentModel != null;
    }

    public static void ForceUpdateRank()
    {
        // Fire-and-forget: nothing is returned to the caller, and the result is only logged.
        Instance.StartCoroutine(ForceUpdateRankCoroutine());
    }

    private static IEnumerator ForceUpdateRankCoroutine()
    {
        // Plain GET on ServerUrl plus the update-rank path, outside WebApiHelper, so no request
        // code or error callback is involved.
        WWW www = new WWW(string.Format("{0}/api/updaterank", WebApiHelper.ServerUrl));
        // Yields one frame at a time until the download completes; the coroutine does not time
        // out.
        while (!www.isDone)
        {
            yield return 0;
        }
        // The body is read as a JSON list of Rank and only passed to the logger, so CurrentModel
        // and GameData are unchanged.
        List<Rank> result = JsonConvert.DeserializeObject<List<Rank>>(www.text);
        GameLogger.JsonLog("Update Rank Result : ", result);
    }

    #region Login & Signin

    public static void ChangeNickName(string newNickName, Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {
        // Without a stored user there is no Guid to send, so the call stops and onError gets the
        // not-logged-in response.
        if (!CheckLogin(onError))
        {
            return;
        }
        GameUser model = CurrentModel;
        var request = new ChangeNickNameRequest()
        {
            NewNickName = newNickName,
            UserObjectId = model.Guid.ToString(),
        };
        WebApiHelper.SendPost<ChangeNickNameRequest, GameUser>(RequestCode.ChangeNickName, request,
            (respone) =>
            {
                // The returned user replaces CurrentModel before the caller sees the reply, so the
                // new nick is already applied when onRespone runs.
                ApplyMyUser(respone);
                onRespone.Invoke(respone);
            }, onError);
    }

    public static void Login(string userName, int currentStage, Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {

        // Identifies the player by userName and current stage alone, with no user id or
        // credentials.
        var request = new LoginRequest
        {
            UserName = userName,
            CurrentStage = currentStage
        };
        WebApiHelper.SendPost<LoginRequest, GameUser>(RequestCode.Login, request, (respone) =>
        {
            ApplyMyUser(respone);
            onRespone.Invoke(respone);
        }, onError);
    }
    public static void Login(string userName,string userId, int currentStage, Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {
        // In debug builds every account name is tagged with the debug number so debug logins get
        // separate names on the server.
        if (WebApiHelper.Debugging)
        {
            var debugNotice = string.Format("Debug_{0}_", WebApiHelper.DebugNum);//debug的标记
            // Example: with DebugNum 3, "bob" becomes "Debug_3_bob", while "Debug_3_bob" is left
            // unchanged, so calling again with an already tagged name does not stack prefixes.
            if (!userName.StartsWith(debugNotice))
                userName = string.Format("Debug_{0}_{1}", WebApiHelper.DebugNum, userName);
        }
        
        // Unlike the two-argument overload, this also sends the user id.
        var request = new LoginRequest
        {
            UserName = userName,
            CurrentStage = currentStage,
            UserID = userId
        };
        WebApiHelper.SendPost<LoginRequest, GameUser>(RequestCode.Login,request, (respone) =>
        {
            ApplyMyUser(respone);
            onRespone.Invoke(respone);
        }, onError);
    }

    /// <summary>
    /// 通过帐户密码登录。如果userName已经存在，则直接更改该账户密码，并且登录。userName并不共享用户名池
    /// </summary>
    /// <param name="userName"></param>
    /// <param name="loginUserName"></param>
    /// <param name="loginPassword"></param>
    /// <param name="currentStage"></param>
    /// <param name="onRespone"></param>
    /// <param name="onError"></param>
    public static void LoginUserName(string userName,string loginUserName,string loginPassword,int currentStage, Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {

        // Sends the display name together with the login name and password; as the summary says,
        // an existing userName gets its password changed and is logged in.
        var request = new LoginRequest
        {
            UserName = userName,
            LoginUserName = loginUserName,
            CurrentStage = currentStage,
            LoginPassword = loginPassword,
        };
        Debug.Log(string.Format("发送登录账号:-> userName:{0}----loginUserName:{1}-->currentStage:{2}", userName, loginUserName, currentStage));
        WebApiHelper.SendPost<LoginRequest, GameUser>(RequestCode.Login,request, (respone) =>
        {
            
            ApplyMyUser(respone);
            //设置当前的用户
            Debug.Log(String.Format("收到登录信息->Nick:{0}",GameData.PlayerData.Nick));
            onRespone.Invoke(respone);
        }, onError);
    }
    #endregion Login & Signin


    #region Map正常关卡

    //玩家通关正常关卡
    public static void FinishMap(string mapId,int useTimeInSec,List<int> winPath, Action<ServerRespone> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }

        GameUser model = CurrentModel;
        // The request depends on the current mode: PvP maps go to FinishMap with the time used,
        // and reward maps go to FinishRewardMap without it. In any other mode no request is sent
        // and neither callback runs.
        if (GameData.GameModel == GameModel.Pvp)
        {
            var request = new FinishMapRequest
            {
                MapGuid = mapId,
                UserGuid = model.Guid.ToString(),
                UseTime = useTimeInSec,
                PassPath = JsonConvert.SerializeObject(winPath),
            };
            WebApiHelper.SendPost<FinishMapRequest, GameUser>(RequestCode.FinishMap, request, (respone) =>
            {
                // The callback takes the whole typed response, so the user is pulled from
                // ResponeData here, and the caller gets only the untyped form from ToBase.
                ApplyMyUser(respone.ResponeData);
                onRespone.Invoke(respone.ToBase());
            }, onError);
        }
        else if (GameData.GameModel == GameModel.Wanted)
        {
            var request = new FinshedRewardMapRequest
            {
                MapGuid = mapId,
                UserGuid = model.Guid.ToString(),
                PassPath = JsonConvert.SerializeObject(winPath),
            };
            WebApiHelper.SendPost<FinshedRewardMapRequest, GameUser>(RequestCode.FinishRewardMap, request, (respone) =>
            {
                ApplyMyUser(respone.ResponeData);
                onRespone.Invoke(respone.ToBase());
            }, onError);

        }
    }

    /// <summary>
    /// 玩家尝试开始关卡
    /// </summary>
    /// <param name="mapId"></param>
    /// <param name="onRespone"></param>
    /// <param name="onError"></param>
    public static void PlayMap(string mapId, Action<ServerRespone> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        GameUser model = CurrentModel;
        var request = new PlayMapRequest()
        {
            MapGuid = mapId,
            UserGuid = model.Guid.ToString(),
        };
        // The reply carries no user, so CurrentModel is left unchanged and only the untyped
        // response is passed on.
        WebApiHelper.SendPost<PlayMapRequest, EmptyRequest>(RequestCode.PlayMap, request, respone =>
        {
            onRespone.Invoke(respone.ToBase());
        }, onError);
    }

    /// <summary>
    /// The map is identified by an int id here, unlike the string guids used for normal maps.
    /// </summary>
    public static void PlayRewardMap(int mapId, Action<ServerRespone<RewardMap>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        GameUser model = CurrentModel;
        var request = new PlayRewardMapRequest()
        {
            MapId = mapId,
            UserGuid = model.Guid.ToString(),
        };
        WebApiHelper.SendPost<PlayRewardMapRequest, PlayRewardMapRespone>(RequestCode.PlayRewardMapOp, request, respone =>
        {
            // The reply bundles the updated user with the map now being played: the user is
            // applied, and only the map is forwarded.
            ApplyMyUser(respone.ResponeData.User);
            // This new response holds only ResponeData; code, message and request code from the
            // server reply are not copied into it.
            onRespone.Invoke(new ServerRespone<RewardMap>()
            {
                ResponeData = respone.ResponeData.PlayingMap
            });
        }, onError);
    }

    /// <summary>
    /// index selects the storage: 0 uploads the config to the server, 1 keeps it only in local
    /// player data, and any other value goes to onError with a null response.
    /// </summary>
    public static void UploadMap(int index, StageConfig config, Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }

        if (index == 0)
        {
            GameUser model = CurrentModel;
            var request = new UploadMapRequest
            {
                UserObjectId = model.Guid.ToString(),
                MapIndex = index,
                MapConfigJson = JsonConvert.SerializeObject(config)
            };
            WebApiHelper.SendPost<UploadMapRequest, GameUser>(RequestCode.UploadMap, request, (respone) =>
            {
                ApplyMyUser(respone);
                onRespone.Invoke(respone);
            }, onError);
            return;
        }
        if (index == 1)
        {
            // Slot 1 never reaches the server, and onRespone gets null instead of a response, so
            // callers must handle a null argument.
            GameData.PlayerData.StageConfig[1] = config;
            if (onRespone != null)
            {
                onRespone.Invoke(null);
            }
            return;
        }
        if (onError != null)
        {
            // Callers get null here rather than a ServerRespone, so they cannot read a code or
            // message from it.
            onError.Invoke(null);
        }
    }

    /// <summary>
    /// Publishes a reward map with the owner's message and total reward, and applies the user the
    /// server returns.
    /// </summary>
    public static void UploadRewardMap(string msg, int totalReward, StageConfig config, Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {

        if (!CheckLogin(onError))
        {
            return;
        }
        GameUser model = CurrentModel;
        var request = new UploadRewardMapRequest
        {
            UserObjectId = model.Guid.ToString(),
            MapConfigJson = JsonConvert.SerializeObject(config),
            OwnerMessage = msg,
            TotalReward = totalReward
        };
        WebApiHelper.SendPost<UploadRewardMapRequest, GameUser>(RequestCode.UploadRewardMap, request, (respone) =>
        {
            ApplyMyUser(respone);
            onRespone.Invoke(respone);
        }, onError);
    }


    /// <summary>
    /// Sends only the user id; the overload below also sends a config, a message and a reward on
    /// the same request code.
    /// </summary>
    public static void StartRewardMap(Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        GameUser model = CurrentModel;
        var request = new StartRewardMapRequeset
        {
            UserObjectId = model.Guid.ToString()
        };
        WebApiHelper.SendPost<StartRewardMapRequeset, GameUser>(RequestCode.StartRewardMap, request, (respone) =>
        {
            ApplyMyUser(respone);
            onRespone.Invoke(respone);
        }, onError);

    }

    public static void StartRewardMap(string msg, int totalReward, StageConfig config, Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        GameUser model = CurrentModel;
        // Carries the same fields as UploadRewardMap, but goes out as a start-reward-map request.
        var request = new StartRewardMapRequeset
        {
            UserObjectId = model.Guid.ToString(),
            MapConfigJson = JsonConvert.SerializeObject(config),
            OwnerMessage = msg,
            TotalReward = totalReward
        };
        WebApiHelper.SendPost<StartRewardMapRequeset, GameUser>(RequestCode.StartRewardMap, request, (respone) =>
        {
            ApplyMyUser(respone);
            onRespone.Invoke(respone);
        }, onError);
    }

    /// <summary>
    /// Sends only the user id, and applies the user returned for it.
    /// </summary>
    public static void StopRewardMap(Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        GameUser model = CurrentModel;
        var request = new StopRewardMapRequest
        {
            UserObjectId = model.Guid.ToString()
        };
        WebApiHelper.SendPost<StopRewardMapRequest, GameUser>(RequestCode.StopRewardMap, request, (respone) =>
        {
            ApplyMyUser(respone);
            onRespone.Invoke(respone);
        }, onError);
    }


    /// <summary>
    /// 接口响应玩家的请求，返回一个地图数据
    /// </summary>
    /// <param name="onRespone"></param>
    /// <param name="onError"></param>
    public static void GetRandomMaps(Action<ServerRespone<Map>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        GameUser model = CurrentModel;
        // Records the PvP score before the request, so LastPuzzleScore keeps the value from before
        // any change this reply brings.
        GameData.LastPuzzleScore = model.ScorePvp;
        var request = new GetRandomMapsRequest
        {
            UserGuid = model.Guid.ToString()
        };
        WebApiHelper.SendPost<GetRandomMapsRequest, GetRandomMapsRespone>(RequestCode.GetRandomMap, request, (respone) =>
        {
            // The reply wraps the player's updated user together with the chosen map; the user is
            // applied first.
            ApplyMyUser(respone.ResponeData.MyUser);
            // Repacks the reply so the caller gets the map as ResponeData while keeping the
            // server's code, messages and request code.
            ServerRespone<Map> result = new ServerRespone<Map>
            {
                ErrorMsg_Internal = respone.ErrorMsg_Internal,
                ResponeData = respone.ResponeData.Map,
                ResponeCode = respone.ResponeCode,
                Msg = respone.Msg,
                RequestCode = respone.RequestCode
            };
            if (onRespone != null)
                onRespone.Invoke(result);
        }, onError);
    }

    public static void GetRandomRewardMaps(Action<List<RewardMap>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }

        GameUser model = CurrentModel;
        var request = new GetRandomMapsRequest
        {
            UserGuid = model.Guid.ToString()
        };

        // The callback's parameter type decides the response type SendPost deserializes, here a
        // list of reward maps.
        WebApiHelper.SendPost(RequestCode.GetRandomRewardMap, request, (ServerRespone<List<RewardMap>> respone) =>
        {
            if (onRespone != null)
            {
                onRespone.Invoke(respone.ResponeData);
            }
        }, (respone) =>
        {
            if (onError != null)
                onError.Invoke(respone);

            if (onRespone != null)
                onRespone.Invoke(new List<RewardMap>());
        });
    }

    /// <summary>
    /// 按页获取排行榜的接口
    /// </summary>
    /// <param name="page">页数。0为第一页</param>
    /// <param name="countPerPage">一页显示的数量</param>
    /// <param name="onRespone">响应回调</param>
    /// <param name="onError">错误回调</param>
    public static void GetRank(int page, int countPerPage, Action<ServerRespone<List<Rank>>> onRespone, Action<ServerRespone> onError = null)
    {
        // No login check: rank pages can be read without a stored user.
        LineWebApi.PG.Request.GetRankRequest request = new GetRankRequest
        {
            CountPerPage = countPerPage,
            Page = page
        };
        // The caller's callbacks are passed straight through, and rank rows do not change
        // CurrentModel.
        WebApiHelper.SendPost(RequestCode.GetRanks, request, onRespone, onError);
    }

    #endregion Map


    public static void GetRole_NickName(string nickname, Action<ServerRespone<GameUser>> action, Action<ServerRespone> onError = null)
    {
        // The nickname string itself is the request body, with no wrapper object; the returned
        // user is not applied, so looking up another player leaves CurrentModel unchanged.
        WebApiHelper.SendPost(RequestCode.GetRole_NickName, nickname, action, onError);
    }

    public static void GetRole_Guid(string guid, Action<ServerRespone<GameUser>> action, Action<ServerRespone> onError = null)
    {
        // Same as the nickname lookup, but keyed by guid.
        WebApiHelper.SendPost(RequestCode.GetRole_Guid, guid, action, onError);
    }

    public static void Debug_AddDiamond(int diamondCount, Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        // Debug-code request that adds diamondCount to the logged-in user and applies the returned
        // user.
        WebApiHelper.SendPost(RequestCode.Debug_Diamond, new DebugBuyDiamondRequest()
        {
            UserGuid = CurrentModel.Guid.ToString(),
            DiamondCount = diamondCount,
        }, (ServerRespone<GameUser> respone) =>
        {
            ApplyMyUser(respone);
            onRespone.Invoke(respone);
        }, onError);
    }


    /// <summary>
    /// Lets typed responses be applied directly: a null response is skipped, otherwise its
    /// ResponeData goes to the user overload.
    /// </summary>
    private static void ApplyMyUser(ServerRespone<GameUser> respone, Action<ServerRespone> onError = null)
    {
        if (respone == null)
        {
            return;
        }
        ApplyMyUser(respone.ResponeData);
    }

    /// <summary>
    /// Central point where server replies become local state; every caller that updates the player
    /// goes through here.
    /// </summary>
    private static void ApplyMyUser(GameUser user)
    {
        //如果家信息不对就返回吧

        if (user == null)
        {
            // A null user leaves the current one in place, so a reply without data does not log
            // the player out.
            return;
        }
        
        // Assigned before GameData is told, so code reacting in ApplyGameUserChange already sees
        // the new CurrentModel.
        CurrentModel = user;

        GameData.ApplyGameUserChange(CurrentModel);
    }

    /// <summary>
    /// Sends only the user guid, without a mode, map or stage.
    /// </summary>
    [Obsolete("已经不用这个接口了", false)]
    public static void CheckAnswer(Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        var request = new CheckAnswerRequest
        {
            UserGuid = CurrentModel.Guid.ToString()
        };
        WebApiHelper.SendPost<CheckAnswerRequest, GameUser>(RequestCode.CheckAnswer, request, (respone) =>
        {
            ApplyMyUser(respone);
            onRespone.Invoke(respone);
        }, onError);
    }
    /// <summary>
    /// id means a map guid in PvP and Wanted modes, and a stage number in any other mode; Mode
    /// sends 0, 1 or 2 to match.
    /// </summary>
    public static void CheckAnswer(string id, Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        if (GameData.GameModel == GameModel.Pvp)
        {
            var request = new CheckAnswerRequest
            {
                UserGuid = CurrentModel.Guid.ToString(),
                Mode = 0,//pvp
                MapGuid = id
            };
            WebApiHelper.SendPost<CheckAnswerRequest, GameUser>(RequestCode.CheckAnswer, request, (respone) =>
            {
                ApplyMyUser(respone);
                onRespone.Invoke(respone);
            }, onError);
        }
        else if (GameData.GameModel == GameModel.Wanted)
        {
            var request = new CheckAnswerRequest
            {
                UserGuid = CurrentModel.Guid.ToString(),
                Mode = 1,//wanted
                MapGuid = id
            };
            WebApiHelper.SendPost<CheckAnswerRequest, GameUser>(RequestCode.CheckAnswer, request, (respone) =>
            {
                ApplyMyUser(respone);
                onRespone.Invoke(respone);
            }, onError);
        }
        else//stage
        {
            // int.Parse throws FormatException if a non-numeric id reaches this branch, for
            // example a map guid passed while in stage mode.
            int stageNum = int.Parse(id);
            var request = new CheckAnswerRequest
            {
                UserGuid = CurrentModel.Guid.ToString(),
                Mode = 2,//stage
                CurrentStage = stageNum,

            };
            WebApiHelper.SendPost<CheckAnswerRequest, GameUser>(RequestCode.CheckAnswer, request, (respone) =>
            {
                ApplyMyUser(respone);
                onRespone.Invoke(respone);
            }, onError);
        }
    }

    public static void AdFinished(Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        GameUser model = CurrentModel;
        var request = new AdFinishRequest
        {
            UserGuid = model.Guid.ToString()
        };
        // Reports a finished ad for the logged-in user and applies the user the server returns.
        WebApiHelper.SendPost<AdFinishRequest, GameUser>(RequestCode.AdFinish, request, (respone) =>
        {
            ApplyMyUser(respone);
            onRespone.Invoke(respone);
        }, onError);
    }

    public static void BuyFatigue(Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        GameUser model = CurrentModel;
        var request = new BuyFatigueRequest
        {
            UserGuid = model.Guid.ToString()
        };
        // Buys fatigue for the logged-in user and applies the returned user.
        WebApiHelper.SendPost<BuyFatigueRequest, GameUser>(RequestCode.BuyFatigue, request, (respone) =>
        {
            ApplyMyUser(respone);
            onRespone.Invoke(respone);
        }, onError);
    }

    public static void SetMapOwenerMessage(string mapGuid, string message, Action<ServerRespone<List<Map>>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        var request = new SetMapMessageRequest
        {
            UserGuid = CurrentModel.Guid.ToString(),
            MapGuid = mapGuid,
            Message = message
        };

        // This reply returns only the owner's map list, not a whole user.
        WebApiHelper.SendPost<SetMapMessageRequest, List<Map>>(RequestCode.SetMapOwenerMessage, request, (ServerRespone<List<Map>> respone) =>
        {
            // The list replaces Maps on the existing user object, and that same object is then
            // re-applied so GameData is told about the change.
            CurrentModel.Maps = respone.ResponeData;
            ApplyMyUser(CurrentModel);
            onRespone.Invoke(respone);
        }, onError);
    }


    public static void BuyRune(string runeType, Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }

        // runeType is sent unchanged as RuneId.
        var request = new BuyRuneRequest
        {
            UserGuid = CurrentModel.Guid.ToString(),
            RuneId = runeType
        };
        WebApiHelper.SendPost<BuyRuneRequest, GameUser>(RequestCode.BuyRune, request, (respone) =>
        {
            ApplyMyUser(respone);
            onRespone.Invoke(respone);
        }, onError);

    }

    /// <summary>
    /// Guard used before any request that needs the user's Guid. A false result means nothing was
    /// sent.
    /// </summary>
    private static bool CheckLogin(Action<ServerRespone> onError = null)
    {
        if (CurrentModel == null)
        {
            // Logged even when no onError is given, so a missed login still shows in the console.
            Debug.LogError("需要先登录");
            if (onError != null)
            {
                // Built locally with the Fail_NotLogin code, so callers can tell a missing login
                // from a reply the server rejected.
                var respone = new ServerRespone();
                respone.ResponeCode = ResponeCode.Fail_NotLogin;
                respone.Msg = "请登录";
                onError(respone);
            }
            return false;
        }
        return true;
    }

    public static void GreatMap(string mapId, Action<ServerRespone<EmptyRequest>> onRespone, Action<ServerRespone> onError = null)
    {

        if (!CheckLogin(onError))
        {
            return;
        }
        GameUser model = CurrentModel;
        var request = new GreatMapRequest
        {
            MapGuid = mapId,
            UserGuid = model.Guid.ToString(),
        };
        // Callbacks go straight to SendPost, so the user is not updated from this reply.
        WebApiHelper.SendPost(RequestCode.GreatMap, request, onRespone, onError);
    }

    public static void ChangeCountry(string countryCode, Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        GameUser model = CurrentModel;
        var request = new ChangeCountryRequest
        {
            UserGuid = model.Guid.ToString(),
            TargetCountry = countryCode,
        };
        // The country code is sent unchanged and the returned user applied.
        WebApiHelper.SendPost<ChangeCountryRequest, GameUser>(RequestCode.ChangeCountry, request, respone =>
        {
            ApplyMyUser(respone);
            onRespone.Invoke(respone);
        }, onError);
    }

    /// <summary>
    /// Same paged request as GetRank; only the request code and row type differ, and no login is
    /// needed.
    /// </summary>
    public static void GetPuzzleRank(int page, int countPerPage, Action<ServerRespone<List<PvpRank>>> onRespone, Action<ServerRespone> onError = null)
    {
        LineWebApi.PG.Request.GetRankRequest request = new GetRankRequest
        {
            CountPerPage = countPerPage,
            Page = page
        };
        WebApiHelper.SendPost(RequestCode.GetPvpRanks, request, onRespone, onError);
    }

    /// <summary>
    /// Paged rank request on the map-rank code, returning MapRank rows.
    /// </summary>
    public static void GetCraftRank(int page, int countPerPage, Action<ServerRespone<List<MapRank>>> onRespone, Action<ServerRespone> onError = null)
    {
        LineWebApi.PG.Request.GetRankRequest request = new GetRankRequest
        {
            CountPerPage = countPerPage,
            Page = page
        };
        WebApiHelper.SendPost(RequestCode.GetMapRanks, request, onRespone, onError);
    }
    /// <summary>
    /// Paged rank request on the diamond-rank code, returning DiamondRank rows.
    /// </summary>
    public static void GetRicherRank(int page, int countPerPage, Action<ServerRespone<List<DiamondRank>>> onRespone, Action<ServerRespone> onError = null)
    {
        LineWebApi.PG.Request.GetRankRequest request = new GetRankRequest
        {
            CountPerPage = countPerPage,
            Page = page
        };
        WebApiHelper.SendPost(RequestCode.GetDiamondRanks, request, onRespone, onError);
    }

    #region Chat

    /// <summary>
    /// Posts a chat message to a key built from the current mode and the given id.
    /// </summary>
    public static void PostMapChat(string id, string msg, Action<ServerRespone<StringRespone>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        string chatKey = string.Empty;
        // Empty or null text sends nothing, and onError gets null instead of a response.
        if (String.IsNullOrEmpty(msg))
        {
            if (onError != null)
            {
                onError(null);
            }
            return;
        }
        // Example: in PvP with id "42" the key is "MapChat:42"; a normal stage uses "Stage:42" and
        // a reward map "RewardMapChat:42".
        switch (GameData.GameModel)
        {
            case GameModel.Noraml:
                chatKey = string.Format("Stage:{0}", id);
                break;
            case GameModel.Pvp:
                chatKey = string.Format("MapChat:{0}", id);
                break;
            case GameModel.Wanted:
                chatKey = string.Format("RewardMapChat:{0}", id);
                break;
            default:
                // Any other mode throws, so the caller sees an exception instead of onError.
                throw new ArgumentOutOfRangeException();
        }
        var request = new UploadChatRequest
        {
            UserGuid = CurrentModel.Guid.ToString(),
            Msg = msg,
            Key = chatKey
        };

        WebApiHelper.SendPost(RequestCode.UploadChat, request, onRespone, onError);
    }

    public static void GetMapChat(string id, int page, int countPerPage, Action<ServerRespone<List<Chat_Client>>> onRespone, Action<ServerRespone> onError = null)
    {
        // id is sent as the key unchanged, without the mode prefix PostMapChat adds, so reading
        // the same chat needs the full prefixed key.
        var request = new GetChatRequest
        {
            Key = id,
            ItemPrePage = countPerPage,
            Page = page
        };
        WebApiHelper.SendPost(RequestCode.GetChat, request, onRespone, onError);
    }

    #endregion


    /// <summary>
    /// Requires a stored user, yet the guid sent is the id argument, not CurrentModel's. The
    /// returned user is ignored and onRespone gets no arguments.
    /// </summary>
    public static void BindGameUser(string id, string loginUserName, string loginPassword, Action onRespone, Action<ServerRespone> onError)
    {
        if (!CheckLogin(onError))
        {
            return;
        }

        var request = new BindUserNameRequest()
        {
            UserGuid = id,
            LoginPassword = loginPassword,
            LoginUserName = loginUserName,
        };
        WebApiHelper.SendPost(RequestCode.BindUserName, request, (ServerRespone<GameUser> respone) =>
        {
            onRespone();
        }, onError);
    }

    public static void ValidateGame(string id, Action onRespone, Action<ServerRespone> onError)
    {
        // No login check; id is sent as the key, and onRespone runs only on success, with no
        // arguments.
        var request = new ValidataGameRequest()
        {
            Key = id
        };
        WebApiHelper.SendPost(RequestCode.ValidateGame, request, (ServerRespone<EmptyRespone> respone) =>
        {
            onRespone();
        }, onError);
    }

    public static void FinishStage(int stageIndex, Action<ServerRespone<GameUser>> onRespone, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        // Sends the finished stage index and applies the user the server returns.
        var request = new FinishStageRequest
        {
            UserGuid = CurrentModel.Guid.ToString(),
            CurrentStage = stageIndex
        };
        WebApiHelper.SendPost<FinishStageRequest, GameUser>(RequestCode.FinishStage, request, (respone) =>
        {
            ApplyMyUser(respone);
            onRespone.Invoke(respone);
        }, onError);
    }


    /// <summary>
    /// Polls the server about an order until it succeeds or maxTimeout seconds pass; the coroutine
    /// needs Instance.
    /// </summary>
    public static void CheckOrder(string orderId, int maxTimeout, Action onSucceed, Action onTimeout, Action<ServerRespone> onError = null)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        // onError is used only for the login check; later failures of single polls are retried,
        // not reported.
        Instance.StartCoroutine(CheckOrderCoroutine(orderId, maxTimeout, onSucceed, onTimeout));
    }

    private static IEnumerator CheckOrderCoroutine(string orderId, int maxTimeout, Action onSucceed, Action onTimeout)
    {
        var request = new CheckOrderRequest
        {
            OrderId = orderId,
            UserGuid = CurrentModel.Guid.ToString()
        };
        // Example: a call at Time.time 10 with maxTimeout 5 stops starting polls once Time.time
        // reaches 15. Both this check and WaitForSeconds use scaled game time.
        float endTime = Time.time + maxTimeout;
        while (Time.time < endTime)
        {
            // Waits one second before each poll, including the first, so an order is never checked
            // right away.
            yield return new WaitForSeconds(1);
            int state = 0;
            // state records this poll's outcome: 0 while waiting, 1 on success and -1 on failure.
            // The callbacks set it, and the loop below waits on it.
            WebApiHelper.SendPost<CheckOrderRequest, GameUser>(RequestCode.CheckOrder, request, (respone) =>
            {
                ApplyMyUser(respone);
                state = 1;
            }, (respone) =>
            {
                state = -1;
            });
            // Yields frame by frame until one of the two callbacks has run.
            while (state == 0)
            {
                yield return 0;
            }
            // On success the updated user has already been applied, and the coroutine ends; a
            // failure simply falls through to the next poll.
            if (state == 1)
            {
                if (onSucceed != null)
                    onSucceed();
                yield break;
            }
        }
        // Reached only when no poll succeeded before the deadline.
        if (onTimeout != null)
            onTimeout();
    }

    public static void ClaimDiamondreward(Action<int> onSucceed, Action<ServerRespone> onError)
    {
        if (!CheckLogin(onError))
        {
            return;
        }
        // Captured before the request, so the amount can be worked out from the returned user.
        var lastDiamond = CurrentModel.Diamond;
        var request = new ClaimDiamondRequest
        {
            UserGuid = CurrentModel.Guid.ToString()
        };
        WebApiHelper.SendPost<ClaimDiamondRequest, GameUser>(RequestCode.ClaimDiamond, request, (respone) =>
        {
            // Example: 120 diamonds before and 170 after gives 50. Abs makes the amount positive
            // even if the balance went down.
            var changed = Mathf.Abs(respone.ResponeData.Diamond - lastDiamond);
            ApplyMyUser(respone.ResponeData);
            // onSucceed gets the diamond change, not the response, after the new user has been
            // applied.
            onSucceed(changed);

        }, onError);
    }

    public static void GetAnnouncement(Action<string> onSucceed,Action onError)
    {
        // Uses the two-string SendPost overload with plain callbacks: onSucceed gets a string, and
        // onError gets no details.
        WebApiHelper.SendPost("KV", "Announcement", onSucceed, onError);
    }

}
