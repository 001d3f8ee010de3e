using System;
using System.Web;
using Nemiro.AutoSubscribe;

namespace SendIssue
{
  /// <summary>
  /// Sends an issue of a newsletter to subscribe.ru and prints the log of the sending.
  /// </summary>
  public class Program
  {
    /// <summary>
    /// Arguments: login, password, newsletter code, subject, text.
    /// </summary>
    /// <returns>0 when the issue is sent, else 1.</returns>
    public static int Main(string[] args)
    {
      if (args.Length < 5)
      {
        Console.WriteLine("Usage: mono SendIssue.exe LOGIN PASSWORD NEWSLETTER SUBJECT TEXT");
        return 1;
      }
      // Only the HTML version is encoded, so a < or & in the text shows as text there; the plain
      // version goes as typed.
      string html = "<p>" + HttpUtility.HtmlEncode(args[4]) + "</p>";
      SubscribeDotRu subscribe = new SubscribeDotRu(args[0], args[1], args[2], "", SubscribeDotRu.LayoutList.none, args[3], args[4], html);
      bool sent = subscribe.Send();
      // The log is printed whether or not the send succeeded, so a refusal still shows its reason.
      foreach (string line in subscribe.Log)
      {
        Console.WriteLine(line);
      }
      return (sent) ? 0 : 1;
    }
  }
}
