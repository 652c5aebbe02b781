/*
 * Holds an operation's outcome: a success flag and, for failures, error messages grouped by key.
 */
using System.Collections.Generic;
using System.Linq;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.ViewModels
{
  public class ActionResult
  {
    public static readonly ActionResult Succeeded = new ActionResult();
    public static readonly ActionResult Failed = new ActionResult(new[] { "Operation failed." });

    /// <summary>
    /// Success leaves Messages null; only the failure constructors set it.
    /// </summary>
    public ActionResult()
    {
      IsSuccessful = true;
    }

    public ActionResult(IDictionary<string, MessageList> messages)
    {
      IsSuccessful = false;
      // The entries are copied, so later changes to the caller's dictionary do not reach this
      // result.
      Messages = new Dictionary<string, MessageList>(messages);
    }

    public ActionResult(IList<string> messages)
    {
      IsSuccessful = false;
      Messages = new Dictionary<string, MessageList>();
      if (messages.Count == 0) return;

      // Every string becomes an Error message under the one key "Message", so ["a", "b"] gives
      // {"Message": [a, b]}; an empty list leaves an empty dictionary.
      Messages = messages.Select(m => new Message(MessageSeverity.Error, m))
      .GroupBy(m => "Message")
      .ToDictionary(p => p.Key, p => new MessageList(p));
    }

    public bool IsSuccessful { get; private set; }

    public Dictionary<string, MessageList> Messages { get; private set; }
  }
}
