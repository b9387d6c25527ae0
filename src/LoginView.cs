/*
 * Login screen with an account-and-password login and a visitor login. Both guard with HasLogin,
 * so a second tap during a request is ignored, and both clear the flag when the server reports an
 * error. The account and a key built from account and password are kept in PlayerPrefs. Start
 * refills the input fields from them, and Go saves new values before sending. On success the main
 * scene loads, and its mask is hidden shortly after the load.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginView : MonoBehaviour
{
    public GameObject BtnGo;
    public GameObject BtnVisitorGo;
    public Text DesError;

    public InputField InputFieldAccount;
    public InputField InputFieldPassedWord;

    public string InputMs;
    public string InputPassedWord;
    public string LoginKey;
    public bool HasLogin=false;
    
    private void Awake()
    {
        EventTriggerListener.Get(BtnGo).onClick=Go; 
        EventTriggerListener.Get(BtnVisitorGo).onClick = VisitorGo;
    }

    private void VisitorGo(GameObject obj)
    {
        
        // Set before the request and cleared only on error, so after a success both buttons stay
        // inert.
        if(HasLogin){
            return;
        }
        string userName = GameData.PlayerData.GetUserName();
        
        Debug.Log("开始登录:"+userName);
        
        HasLogin = true;
        DesError.gameObject.SetActive(true);
        DesError.text = "登录中";
        
        // Visitor login sends the locally stored user name, user id and highest stage reached.
        WebApiManager.Login(userName, GameData.PlayerData.UserId, GameData.PlayerData.MaxStage,
            rsp =>
            {
                DesError.text = "登录成功";
                Debug.Log("登录成功:"+userName);
                GoToMainScene();
            }, error =>
            {
                HasLogin = false;
                DesError.text = error.Msg;
                Debug.Log("登录时出现错误:" + error.Msg);
            });
    }

    private void Go(GameObject obj)
    {
        if(HasLogin){
            return;
        }

        string userName = GameData.PlayerData.GetUserName();
        Debug.Log("开始登录:"+userName);
        
        
        InputMs = InputFieldAccount.text;
        InputPassedWord = InputFieldPassedWord.text;
        LoginKey = GetLoginKey(InputMs, InputPassedWord);
        // An empty account field keeps the previously saved account.
        if (string.IsNullOrEmpty(InputMs) == false)
        {
            // Must run before the password step, because that setter builds its key from the saved
            // LocalId.
            this.LocalId = InputMs;
        }

        // The field shows the stored login key until another password is typed.
        if (string.IsNullOrEmpty(InputPassedWord) == false && InputPassedWord != LocalPassedWord)
        {
            this.LocalPassedWord = InputPassedWord;
        }

        // The stored key is sent in place of the password, so a later session can log in without
        // retyping.
        if (string.IsNullOrEmpty(LocalId) == false && string.IsNullOrEmpty(LocalPassedWord) == false)
        {
            HasLogin = true;
            DesError.text = "登录中";
            WebApiManager.LoginUserName(userName, LocalId, LocalPassedWord, GameData.PlayerData.MaxStage,
                (respone) =>
                {
                    DesError.text = "登录成功";
                    Debug.Log("登录成功:"+WebApiManager.CurrentModel.Guid);
                    
                    GoToMainScene();
                }, (respone) =>
                {
                    DesError.text = respone.Msg;
                    HasLogin = false;
                    Debug.Log("登录时出现错误:" + respone.Msg);
                });
        }
    }

    public string LocalId
    {
        set
        {
            // The setter writes InputMs rather than the assigned value, so InputMs has to be
            // filled first, as Go does.
            string key = "tempStore-userName";
            PlayerPrefs.SetString(key, this.InputMs);
            Debug.Log(string.Format("保存账号到本地:{0}", this.InputMs));
        }
        get
        {
            string key = "tempStore-userName";
           
            if (PlayerPrefs.HasKey(key))
            {
                string id = PlayerPrefs.GetString(key);
                Debug.Log(string.Format("<color=orange>获取本地保存的账号:{0}</color>",id));
                return id;
            }
            Debug.Log("本地没有保存过登录Id");
            return string.Empty;
        }
    }

    public string LocalPassedWord
    {
        set
        {
            // Only the login key made from the account and password is kept, never the password.
            string key = "tempStore-Passed";
            // LocalId is read back from PlayerPrefs here, so the key uses the account Go has just
            // saved.
            PlayerPrefs.SetString(key, GetLoginKey(this.LocalId, this.InputPassedWord));
            Debug.Log("保存登录密钥到本地");
        }
        get
        {
            string key = "tempStore-Passed";
            if (PlayerPrefs.HasKey(key))
            {
                return PlayerPrefs.GetString(key);
            }
            return String.Empty;
           
        }
    }
    public string GetLoginKey(string userName, string password)
    {
        // The same account and password always give the same key.
        return GetMD5(string.Format("xxxx{0}--_{1}", userName, password));
    }

    private string GetMD5(string msg)
    {
        StringBuilder sb=new StringBuilder();
        using ( MD5 md5 = MD5.Create())
        {
                byte[] inputBytes = Encoding.UTF8.GetBytes(msg);
                byte[] hash = md5.ComputeHash(inputBytes);

                foreach (byte b in hash)
                {
                    // "x2" writes each byte as two lowercase hex digits, so the 16-byte hash
                    // becomes 32 characters.
                    sb.Append(b.ToString("x2"));
                }
                
        }
        return sb.ToString();
    }

    void Start()
    {
        InputFieldAccount.text = this.LocalId;
        // The password field shows the stored key rather than a password. Go compares against it
        // to tell whether a new password was typed.
        InputFieldPassedWord.text = this.LocalPassedWord;
        DesError.text = string.Empty;
    }

    private void GoToMainScene()
    {
        // Subscribed before loading so that the handler sees the main scene's load event.
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene("main");
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Unsubscribes at once so later scene loads don't run the handler again.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        LeanTween.delayedCall(0.1f, () =>
        {
            ViewManager.Instance.ObjMask.SetActive(false);
        });
        
    }
}
