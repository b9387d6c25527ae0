using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class TestSetup
{
    /// <summary>
    /// Each test run (and each TestGame.Start) keeps its player data in a fresh folder of its own.
    /// </summary>
    [ModuleInitializer]
    internal static void Init()
    {
        var folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA", folder);
    }
}
