/*
 * Holds plain strings for a shared map: its author, its ids, its map data and other data.
 */
using UnityEngine;

/// <summary>
/// 在线地图信息
/// </summary>
public class OnlineMapInfo
{
    public string AuthorName;

    public string AuthorId;

    public string MapId;

    public string MapData;

    public string OtherData;

}
