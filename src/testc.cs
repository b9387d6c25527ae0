/*
 * Debug panel that reverses parts of a five-item list and posts a JSON request through BestHTTP.
 * The Go2 button wraps a serialized TestRequst inside a ClientRequest with code AdFinish and sends
 * it as UTF-8 JSON. OnRequestFinished2 parses the reply back into a TestRequst with
 * Newtonsoft.Json and logs its fields.
 */
using BestHTTP;
using LineWebApi.PG;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class testc : MonoBehaviour
{
    public List<int> tt;
    void Start()
    {
        tt = new List<int>();
        tt.Add(1);
        tt.Add(2);
        tt.Add(3);
        tt.Add(4);
        tt.Add(5);
    }
    private void OnGUI()
    {
        if (GUILayout.Button("Go"))
        {
            // Reversing the whole list turns 1..5 into 5..1. The "Gokkk" button swaps only the
            // first two entries.
            tt.Reverse(0,tt.Count);
        }
        if (GUILayout.Button("Gokkk"))
        {
            tt.Reverse(0, 2);
        }
        if (GUILayout.Button("Go2"))
        {
            var request = new HTTPRequest(new Uri("http://localhost:54812/api/Values"), HTTPMethods.Post, OnRequestFinished2);
            TestRequst test = new TestRequst();
            test.Age = 9;
            test.Go = "haha";
            // The payload is nested JSON. TestRequst is serialized into the Json string first, and
            // then the wrapper itself is serialized.
            ClientRequest clientRequest = new ClientRequest() { Code = RequestCode.AdFinish, Json = JsonUtility.ToJson(test) };
            string json = JsonUtility.ToJson(clientRequest);
            request.SetHeader("Content-Type", "application/json; charset=UTF-8");
            request.RawData = Encoding.UTF8.GetBytes(json);
            request.Send();
        }
    }
    void OnRequestFinished2(HTTPRequest originalrequest, HTTPResponse response)
    {
        // A failed request (no server, timeout) brings no response.
        if (response == null)
        {
            Debug.LogError("Request Failed! " + originalrequest.State);
            return;
        }
        Debug.Log("Request Finished! Text received: " + response.DataAsText);
        // The reply body is expected to be a TestRequst object with Go and Age fields.
        TestRequst received = JsonConvert.DeserializeObject<TestRequst>(response.DataAsText);
        Debug.Log(received.Age);

        Debug.Log(received.Go);
    }

    void onRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        Debug.Log("Request Finished! Text received: " + response.DataAsText);
    }

}
/// <summary>
/// Plain public fields let both JsonUtility and Newtonsoft.Json map this type.
/// </summary>
public class TestRequst
{
    public string Go;
    public int Age;

}
