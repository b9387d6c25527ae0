using System;
using System.IO;

/// <summary>Collects what the game logs (standard error) while it is in use.</summary>
internal sealed class LogCapture : IDisposable
{
    private readonly TextWriter _old = Console.Error;
    private readonly StringWriter _lines = new StringWriter();
    private readonly TextWriter _writer;

    public LogCapture()
    {
        _writer = TextWriter.Synchronized(_lines);
        Console.SetError(_writer);
    }

    public string Text
    {
        get { lock (_writer) return _lines.ToString(); }
    }

    public void Dispose()
    {
        Console.SetError(_old);
    }
}
