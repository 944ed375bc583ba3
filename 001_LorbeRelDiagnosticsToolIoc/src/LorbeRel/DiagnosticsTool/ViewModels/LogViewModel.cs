using System;
using System.IO;
using Caliburn.Micro;
using LorbeRel.DiagnosticsTool.Ioc;

namespace LorbeRel.DiagnosticsTool.ViewModels;

/// <summary>
/// Shows the tool's own log of today (the file Program logs to; inferred from its name): Read log reads it again.
/// </summary>
public class LogViewModel : Screen
{
    private string _text = string.Empty;

    public string Text
    {
        get => _text;
        private set
        {
            _text = value;
            NotifyOfPropertyChange();
        }
    }

    public void ReadLog()
    {
        var path = Program.LogFile.Replace("${shortdate}", DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
        if (!File.Exists(path))
        {
            Text = string.Empty;
            return;
        }

        // The log target keeps the file open for writing.
        using var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete));
        Text = reader.ReadToEnd();
    }
}
