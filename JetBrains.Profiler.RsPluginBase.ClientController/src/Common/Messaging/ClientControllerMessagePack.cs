/*
 * Collects texts in one list per kind and writes them into a single string and back. Within each
 * kind the order of the texts survives the round trip. FromString sorts each entry back under its
 * kind letter. LogMessages hands messages and errors to separate callbacks; failures are read only
 * through HasFailures and GetFailureDescription.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace JetBrains.Profiler.RsPluginBase.ClientController.Common.Messaging
{
  /// <summary>
  /// The messages, errors and failures that the client sends the host as one text. Each entry is
  /// written as its kind, its length and a colon, then the text itself, so any text comes back
  /// as it was.
  /// </summary>
  public class ClientControllerMessagePack
  {
    private const char Message = 'M';
    private const char Error = 'E';
    private const char Failure = 'F';

    /// <summary>
    /// All three kinds are created up front, so Add and the readers never meet a missing key, even
    /// for an empty kind.
    /// </summary>
    private readonly Dictionary<char, List<string>> myEntries = new Dictionary<char, List<string>>
      {
        {Message, new List<string>()},
        {Error, new List<string>()},
        {Failure, new List<string>()}
      };

    public void AddMessage(string message)
    {
      myEntries[Message].Add(message);
    }

    public void AddError(string error)
    {
      myEntries[Error].Add(error);
    }

    public void AddFailure(string failure)
    {
      myEntries[Failure].Add(failure);
    }

    public void LogMessages(Action<string> log, Action<string> logError)
    {
      myEntries[Message].ForEach(log);
      myEntries[Error].ForEach(logError);
    }

    public bool HasFailures()
    {
      return myEntries[Failure].Count > 0;
    }

    public string GetFailureDescription()
    {
      return string.Join(Environment.NewLine, myEntries[Failure]);
    }

    public override string ToString()
    {
      var builder = new StringBuilder();
      foreach (var entries in myEntries)
        foreach (var text in entries.Value)
          builder.Append(entries.Key).Append(text.Length.ToString(CultureInfo.InvariantCulture)).Append(':').Append(text);
      return builder.ToString();
    }

    public static ClientControllerMessagePack FromString(string text)
    {
      var pack = new ClientControllerMessagePack();
      var index = 0;
      while (index < text.Length)
      {
        // The first colon after index ends the length, because the kind letter and the digits
        // contain none.
        var colon = text.IndexOf(':', index);
        var length = int.Parse(text.Substring(index + 1, colon - index - 1), CultureInfo.InvariantCulture);
        pack.myEntries[text[index]].Add(text.Substring(colon + 1, length));
        // The next entry starts right after the text; an empty text, as in M0:, advances only past
        // its colon.
        index = colon + 1 + length;
      }
      return pack;
    }
  }
}
