// A stand-in for the subscribe.ru author area: starts it on a port and prints what it takes.
using System;
using System.Threading;

namespace SubscribeRu
{
  /// <summary>
  /// Starts the subscribe.ru stand-in.
  /// </summary>
  public class Program
  {
    /// <summary>
    /// Arguments: the port, and the accounts file (accounts.txt beside the program when left out).
    /// </summary>
    public static void Main(string[] args)
    {
      if (args.Length == 0)
      {
        Console.WriteLine("Usage: mono SubscribeRu.exe PORT [ACCOUNTS]");
        return;
      }
      SubscribeRuServer server = new SubscribeRuServer(int.Parse(args[0]), (args.Length > 1) ? args[1] : null);
      server.Start();
      Console.WriteLine("subscribe.ru stand-in listening on port " + args[0]);
      Thread.Sleep(Timeout.Infinite);
    }
  }
}
