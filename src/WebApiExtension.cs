/*
 * Extension that builds a local StageConfig from a server Map by deserializing its JsonConfig and
 * setting Model back to that map; a null map returns null.
 */
using LineDatabase.Model;
using LineWebApi.PG;
using LineWebApi.PG.Request;
using LineWebApi.PG.Respone;
using Newtonsoft.Json;
using UnityEngine;

public static class WebApiExtension
{
    public static StageConfig ToLocalModel(this LineDatabase.Model.Map map)
    {
        if (map == null)
        {
            return null;
        }

        StageConfig config = JsonConvert.DeserializeObject<StageConfig>(map.JsonConfig);

        config.Model = map;
        return config;
    }
}
