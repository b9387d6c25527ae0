using System;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// One game server stand-in for the whole run, on the address the client uses in local debug.
/// </summary>
public class ServerFixture : IDisposable
{
    public readonly StandInServer Server = new StandInServer();

    public ServerFixture()
    {
        Server.Start();
        WebApiHelper.Debugging = true;
        WebApiHelper.LocalDebug = true;
    }

    public void Dispose()
    {
        Server.Stop();
    }
}

[CollectionDefinition("server")]
public class ServerCollection : ICollectionFixture<ServerFixture>
{
}
