/*
 * Holds a request code with a JSON payload; GetRequest deserializes the payload with Json.NET, and
 * on any exception logs it and returns the type's default.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace LineWebApi.PG
{
    public class ClientRequest
    {
        public RequestCode Code;

        public string Json;

        public T GetRequest<T>()
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(Json);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                return default(T);
            }
        }
    }
}
