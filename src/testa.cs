/*
 * Lets a UI element be dragged with the pointer, logs 2D trigger contacts and shows Unity Ads
 * videos. It also offers a debug button that copies a 0–9 list in reverse. The EventSystem routes
 * drag events to OnDrag, which moves the RectTransform to the pointer's world point on the canvas
 * rectangle. ImageDownloaded is a BestHTTP callback that loads the response bytes into a texture
 * carried in the request's Tag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using DigitalRuby.FastLineRenderer;
using Newtonsoft.Json;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using BestHTTP;

public class testa : MonoBehaviour, IDragHandler,IBeginDragHandler,IEndDragHandler
{
    public FastLineRenderer FastLineRenderer;
    public List<GameObject> aaa;
    public List<GameObject> bbb;
    FastLineRendererProperties props;
    private List<Vector3> oo;
    private List<Vector3> oo2;
    public Image Image;
    public RawImage Image2;
    public bool go1;

    public bool go2;
    public bool go3;
    public List<int> gogogo;
    public List<int> gogogo1;

    public Vector2 a;
    public Vector2 b;
    public GameObject target;
    RectTransform canvas;
    void Start()
    {
        // Fills gogogo with 0 through 9 for the OnGUI button to copy.
        gogogo = new List<int>();

        for (int i = 0; i < 10; i++)
        {
            gogogo.Add(i);
        }
      
    }
    public float _ValueBrightness;

    private Material tempMaterial;

    private string shader = "2DxFX/Standard/ColorChange";
    public void Update()
    {
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        
    }
    public void OnDrag(PointerEventData data)
    {
        SetDraggedPosition(data);
    }

    private void SetDraggedPosition(PointerEventData data)
    {
        RectTransform rt = GetComponent<RectTransform>();
        Vector3 globalMousePos;
        // The screen point is projected onto the plane of canvas using the press camera. When the
        // method returns false, the element keeps its position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas, data.position, data.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
        }
    }

        public void OnEndDrag(PointerEventData eventData)
    {
        
        
    }
    void OnClick()
    {

    }
    public void ShowAd()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }

    private void OnGUI()
    {
        if (GUILayout.Button("gogogo"))
        {
            // Copying first keeps gogogo ascending, so every press yields gogogo1 as 9 down to 0.
            gogogo1 = new List<int>(gogogo);
            gogogo1.Reverse(0,gogogo1.Count);
        }
    }

    private void ImageDownloaded(HTTPRequest req, HTTPResponse resp)
    {
        // The target texture has to be put in Tag when the request is built. LoadImage decodes the
        // image bytes and resizes the texture to match.
        Texture2D tex = req.Tag as Texture2D;
        tex.LoadImage(resp.Data);
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Colliders tagged "Blank" are ignored. Any other collider has its GameObject's name
        // logged.
        if (collision.tag == "Blank")
        {
            return;
        }
        Debug.Log(collision.gameObject.name);
    }

    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }
    /// <summary>
    /// Logs the result of the rewarded video shown by ShowRewardedAd.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
