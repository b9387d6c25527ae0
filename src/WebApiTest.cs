/*
 * A Unity debug panel that copies three inspector settings into WebApiHelper's static debug fields
 * and, when ShowGui is on, draws a grid of IMGUI buttons that each send one WebApiManager request.
 * Each feature area (character, map, rank, chat, shop, debug) has its own row, with Width and
 * Height as the cell size. Most requests report back through the shared LogRespone and
 * LogResponeError loggers. The map actions need CacheMapId, which only a successful upload or
 * random-map response sets, so those buttons stay hidden until one of those responses arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LineWebApi.PG;
using LineDatabase.Model;

public class WebApiTest : MonoBehaviour
{
    /// <summary>
    /// Guid string of the map most recently uploaded or fetched at random; it stays null until
    /// then, and later map requests use it.
    /// </summary>
    string CacheMapId;
    /// <summary>
    /// Cell size for the button grid. A button in column c and row r sits at (Width*c,
    /// Height*r+50), so with the defaults, column 3 of row 2 is drawn at (300, 250).
    /// </summary>
    public int Width = 100;
    public int Height = 100;

    public string DebugNum = string.Empty;
    public bool Debuging;
    public bool DebugingLocal;
    public bool ShowGui;

	void Start ()
    {
    }

    /// <summary>
    /// Each field is written only when it differs from the helper's static value, so a warning is
    /// logged once per change rather than every frame. While this component runs, the inspector
    /// values overwrite any other change to those static fields on the next frame.
    /// </summary>
    void Update()
    {
        if (WebApiHelper.Debugging != Debuging)
        {
            WebApiHelper.Debugging = Debuging;
            Debug.LogWarning("WebApiHelper.Debugging = " + Debuging);
        }

        if (WebApiHelper.LocalDebug != DebugingLocal)
        {
            WebApiHelper.LocalDebug = DebugingLocal;
            Debug.LogWarning("WebApiHelper.LocalDebug = " + DebugingLocal);
        }

        if (WebApiHelper.DebugNum != DebugNum)
        {
            WebApiHelper.DebugNum = DebugNum;
            Debug.LogWarning("WebApiHelper.DebugNum = " + DebugNum);
        }
    }

    void OnGUI()
    {
        // The debug status box is drawn in the top-right corner even when ShowGui is off, so the
        // current mode stays visible.
        if (Debuging)
            GUI.Box(new Rect(Screen.width - 150, 0, 150, 50), string.Format("Debuging = {0}\n Local = {1}", Debuging, DebugingLocal));

        if (!ShowGui)
            return;

        DrawCharacter();

        DrawMap();

        DrawRank();

        DrawChat();

        DrawShop();

        DrawDebug();
    }

    void DrawShop()
    {
        // Shop buttons occupy row 6, below the chat row.
        if (GUI.Button(new Rect(Width * 0, Height * 6 + 50, Width, Height), "购买体力"))
        {
            WebApiManager.BuyFatigue(LogRespone, LogResponeError);
        }

        if (GUI.Button(new Rect(Width * 1, Height * 6 + 50, Width, Height), "购买符文A"))
        {
            WebApiManager.BuyRune("RuneA", LogRespone, LogResponeError);
        }

        if (GUI.Button(new Rect(Width * 2, Height * 6 + 50, Width, Height), "购买符文B"))
        {
            WebApiManager.BuyRune("RuneB", LogRespone, LogResponeError);
        }
    }

    void DrawChat()
    {
        if (GUI.Button(new Rect(Width * 0, Height * 5 + 50, Width, Height), "发送对话"))
        {
            // Each click posts a random number from 0 to 99999 as the message, so repeated posts
            // can be told apart in the logs.
            WebApiManager.PostMapChat("ChatMapTest", UnityEngine.Random.Range(0, 100000).ToString(), LogRespone, LogResponeError);
        }

        if (GUI.Button(new Rect(Width * 1, Height * 5 + 50, Width, Height), "对话1~5"))
        {
            WebApiManager.GetMapChat("Stage:ChatMapTest", 0, 5, LogRespone, LogResponeError);
        }
    }

    void DrawDebug()
    {
        if (GUI.Button(new Rect(Width * 0, Height * 7 + 50, Width, Height), "增加50钻石"))
        {
            // The success callback logs the global GameData.PlayerData instead of the response.
            // The error callback is null.
            WebApiManager.Debug_AddDiamond(50, (respone) =>
            {
               GameLogger.JsonLog("PlayerData ： ",GameData.PlayerData);
            }, null);
        }

        if (GUI.Button(new Rect(Width * 1, Height * 7 + 50, Width, Height), "公告"))
        {
            WebApiManager.GetAnnouncement((str) =>
            {
                Debug.Log(str);
            }, () =>
            {
                Debug.LogError("获取公告失败");
            });
        }

        if (GUI.Button(new Rect(Width * 2, Height * 7 + 50, Width, Height), "验证游戏"))
        {
            // ValidateGame's success callback takes no arguments, and only the failure callback
            // receives the response.
            WebApiManager.ValidateGame("Testing20170305", () =>
            {
                Debug.Log("验证成功");
            }, (respone) =>
            {
                Debug.Log(respone.ResponeCode);
            });
        }

        if (GUI.Button(new Rect(Width * 3, Height * 7 + 50, Width, Height), "获得每日钻石"))
        {
            WebApiManager.ClaimDiamondreward((diamonds) =>
            {
                Debug.Log("Claim Diamond : " + diamonds);
            }, LogResponeError);
        }
    }

    void DrawMap()
    {
        if (GUI.Button(new Rect(Width * 0, Height * 2 + 50, Width, Height), "上传地图"))
        {
            WebApiManager.UploadMap(0, new StageConfig() { }, (respone) =>
            {
                GameLogger.JsonLog("UploadMap : ", respone);
                // Takes the Guid of the first entry in Maps, so an empty Maps list would throw
                // inside this callback.
                CacheMapId = respone.ResponeData.Maps[0].Guid.ToString();
            }, null);
        }

        if (GUI.Button(new Rect(Width * 1, Height * 2 + 50, Width, Height), "获得随机地图"))
        {
            WebApiManager.GetRandomMaps((respone) =>
            {
                GameLogger.JsonLog("GetRandomMaps : ", respone);
                CacheMapId = respone.ResponeData.Guid.ToString();
            }, null);
        }

        // The play, finish and message buttons are drawn only after a map id has been cached.
        if (!string.IsNullOrEmpty(CacheMapId))
        {
            if (GUI.Button(new Rect(Width * 2, Height * 2 + 50, Width, Height), "玩地图"))
            {
                WebApiManager.PlayMap(CacheMapId, LogResponeError, LogResponeError);
            }

            if (GUI.Button(new Rect(Width * 3, Height * 2 + 50, Width, Height), "完成地图"))
            {
                WebApiManager.FinishMap(CacheMapId, 10, new List<int>(), LogResponeError, LogResponeError);
            }

            if (GUI.Button(new Rect(Width * 4, Height * 2 + 50, Width, Height), "设置信息"))
            {
                // The message is logged before it is sent, so the console shows the value that the
                // request carries.
                string msg = "Msg : " + UnityEngine.Random.Range(0, 100000);
                Debug.Log("上传信息 - " + msg);
                WebApiManager.SetMapOwenerMessage(CacheMapId, msg, LogRespone, LogResponeError);
            }
        }
    }

    void DrawCharacter()
    {
        if (GUI.Button(new Rect(Width * 0, Height * 1 + 50, Width, Height), "Login"))
        {
            WebApiManager.Login("DemoTest", 10, LogRespone, LogResponeError);
        }

        if (GUI.Button(new Rect(Width * 1, Height * 1 + 50, Width, Height), "GetRole"))
        {
            WebApiManager.GetRole_NickName("DemoTest_Dev", LogRespone, LogResponeError);
        }

        if (GUI.Button(new Rect(Width * 2, Height * 1 + 50, Width, Height), "ChangeNickname"))
        {
            WebApiManager.ChangeNickName("Demo_Test_Dev_ChangeNickName", LogRespone, LogResponeError);
        }

        if (GUI.Button(new Rect(Width * 3, Height * 1 + 50, Width, Height), "ChangeCountry"))
        {
            WebApiManager.ChangeCountry("cn", LogRespone, LogResponeError);
        }

        if (GUI.Button(new Rect(Width * 4, Height * 1 + 50, Width, Height), "BindUserName"))
        {
            // This button reads WebApiManager.CurrentModel.Guid when it is clicked, so
            // CurrentModel must already be set or the click throws.
            WebApiManager.BindGameUser(WebApiManager.CurrentModel.Guid.ToString(),"Demo", "PASSWORD_PLACEHOLDER", () => { Debug.Log("绑定成功"); }, LogResponeError);
        }
    }

    void DrawRank()
    {
        // The labels match a page index multiplied by a page size: page 0 of size 5 covers entries
        // 1–5, and page 1 covers entries 6–10. The same pattern is used for every rank type below.
        if (GUI.Button(new Rect(Width * 0, Height * 3 + 50, Width, Height), "排名1~5"))
        {
            WebApiManager.GetRank(0, 5, LogRespone, LogResponeError);
        }

        if (GUI.Button(new Rect(Width * 0, Height * 4 + 50, Width, Height), "排名6~10"))
        {
            WebApiManager.GetRank(1, 5, LogRespone, LogResponeError);
        }

        if (GUI.Button(new Rect(Width * 1, Height * 3 + 50, Width, Height), "工匠1~5"))
        {
            WebApiManager.GetCraftRank(0, 5, LogRespone, LogResponeError);
        }
        if (GUI.Button(new Rect(Width * 1, Height * 4 + 50, Width, Height), "工匠6~10"))
        {
            WebApiManager.GetCraftRank(1, 5, LogRespone, LogResponeError);
        }

        if (GUI.Button(new Rect(Width * 2, Height * 3 + 50, Width, Height), "解谜1~5"))
        {
            WebApiManager.GetPuzzleRank(0, 5, LogRespone, LogResponeError);
        }
        if (GUI.Button(new Rect(Width * 2, Height * 4 + 50, Width, Height), "解谜6~10"))
        {
            WebApiManager.GetPuzzleRank(1, 5, LogRespone, LogResponeError);
        }
        if (GUI.Button(new Rect(Width * 3, Height * 3 + 50, Width, Height), "富人1~5"))
        {
            WebApiManager.GetRicherRank(0, 5, LogRespone, LogResponeError);
        }

        if (GUI.Button(new Rect(Width * 3, Height * 4 + 50, Width, Height), "富人6~10"))
        {
            WebApiManager.GetRicherRank(1, 5, LogRespone, LogResponeError);
        }
    }

    /// <summary>
    /// Generic, so one method group can serve as the success callback for any
    /// ServerRespone&lt;T&gt; payload. The data is written as JSON through GameLogger.
    /// </summary>
    void LogRespone<T>(ServerRespone<T> respone)
    {
        Debug.Log("-----------------------------");
        Debug.Log("Code : " + respone.ResponeCode);
        Debug.Log("Request : " + respone.RequestCode);
        GameLogger.JsonLog("Data : ", respone.ResponeData);
        Debug.Log("-----------------------------");
    }

    /// <summary>
    /// Shared failure logger. It prints the request code together with the public and internal
    /// error messages for the failed call.
    /// </summary>
    void LogResponeError(ServerRespone respone)
    {
        Debug.Log("-----------------------------");
        Debug.LogError("Error");
        Debug.Log("Code : " + respone.ResponeCode);
        Debug.Log("Request : " + respone.RequestCode);
        Debug.Log("ErrorCode : " + respone.Msg);
        Debug.Log("ErrorCode : " + respone.ErrorMsg_Internal);
        Debug.Log("-----------------------------");
    }
}
