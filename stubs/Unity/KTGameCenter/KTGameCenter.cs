// Stand-in for the KTGameCenter plugin (Game Center sign-in): signs in only when GAME_CENTER_PLAYER_ID gives a player id.
using System;
using UnityEngine;

public class KTGameCenter
{
    private static KTGameCenter shared;
    private readonly string playerId;
    private Action<string> authenticated;
    private bool raised;

    private KTGameCenter()
    {
        playerId = Environment.GetEnvironmentVariable("GAME_CENTER_PLAYER_ID") ?? string.Empty;
    }

    public static KTGameCenter SharedCenter()
    {
        if (shared == null) shared = new KTGameCenter();
        return shared;
    }

    // Host/test-facing: forgets the session (the setting is read again), for EngineLoop.Reset.
    public static void Reset()
    {
        shared = null;
    }

    // With a player id, the first handler added is answered once, at the start of the next frame.
    public event Action<string> GCUserAuthenticated
    {
        add
        {
            authenticated += value;
            if (playerId.Length == 0 || raised) return;
            EngineLoop.NextFrame(Raise);
        }
        remove
        {
            authenticated -= value;
        }
    }

    private void Raise()
    {
        if (shared != this || raised || authenticated == null) return;
        raised = true;
        authenticated(playerId);
    }

    public string PlayerId
    {
        get { return playerId; }
    }

    public string PlayerAlias
    {
        get { return playerId; }
    }

    public string PlayerName
    {
        get { return playerId; }
    }
}
