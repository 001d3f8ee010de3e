using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Web;
using SubscribeRu;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Nemiro.AutoSubscribe.Tests
{
  /// <summary>
  /// Sends issues through the subscribe.ru stand-in, started for each test on a free port and reached through the proxy setting.
  /// </summary>
  public class SendTests : IDisposable
  {
    /// <summary>
    /// The subscribe.ru stand-in.
    /// </summary>
    private SubscribeRuServer site;

    /// <summary>
    /// Starts the stand-in and points the library at it.
    /// </summary>
    public SendTests()
    {
      TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
      probe.Start();
      int port = ((IPEndPoint)probe.LocalEndpoint).Port;
      probe.Stop();
      site = new SubscribeRuServer(port, null);
      site.Start();
      WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
    }

    /// <summary>
    /// Stops the stand-in and leaves the web request it was given.
    /// </summary>
    public void Dispose()
    {
      // ReportsSendingHost sets a web request here; clearing it keeps a later test from reporting
      // a host.
      HttpContext.Current = null;
      site.Stop();
    }

    /// <summary>
    /// An issue with all its options reaches the site with the fields that were set.
    /// </summary>
    [Fact]
    public void SendsIssueWithItsFields()
    {
      DateTime date = DateTime.Today.AddDays(3);
      SubscribeDotRu subscribe = new SubscribeDotRu("author", "secret", "city.news", "classic", SubscribeDotRu.LayoutList.leftmenu, "Новости города", SubscribeDotRu.SendWhenList.later,
        "Открылся парк & сквер", "<p>Открылся парк &amp; сквер</p>", date, 9, SubscribeDotRu.DelayList.min30, SubscribeDotRu.LanguagesList.Russian, "", "");
      subscribe.SendConfirmation = true;

      Assert.True(subscribe.Send());
      Assert.EndsWith("Выпуск принят сайтом subscribe.ru.", subscribe.Log[subscribe.Log.Count - 1]);
      NameValueCollection issue = Assert.Single(site.Issues);
      Assert.Equal("city.news", issue["gid"]);
      Assert.Equal("classic", issue["skin"]);
      Assert.Equal("leftmenu", issue["layout"]);
      Assert.Equal("Новости города", issue["subj"]);
      Assert.Equal("later", issue["sendwhen"]);
      // The date goes as separate day, month and year fields, rejoined here in dd.MM.yyyy order.
      Assert.Equal(date.ToString("dd.MM.yyyy"), issue["day"] + "." + issue["month"] + "." + issue["year"]);
      Assert.Equal("09", issue["hour"]);
      // A delay is given, but the mode is later, so no delay field is sent.
      Assert.Null(issue["delay"]);
      // SendConfirmation true goes as scrim "1"; false goes as "0".
      Assert.Equal("1", issue["scrim"]);
      Assert.Equal("ru", issue["lang"]);
      Assert.Equal("Открылся парк & сквер", issue["text"]);
      Assert.Equal("<p>Открылся парк &amp; сквер</p>", issue["html"]);
    }

    /// <summary>
    /// Only the delay mode sends the delay; languages go as their ISO codes.
    /// </summary>
    [Fact]
    public void DelayModeSendsDelayAndLanguages()
    {
      SubscribeDotRu subscribe = new SubscribeDotRu("author", "secret", "city.sport", "", SubscribeDotRu.LayoutList.none, "Спорт", SubscribeDotRu.SendWhenList.delay,
        "Текст", "", DateTime.Today, 0, SubscribeDotRu.DelayList.min5, SubscribeDotRu.LanguagesList.RussianUkrainianEnglish, "", "");

      Assert.True(subscribe.Send());
      NameValueCollection issue = Assert.Single(site.Issues);
      Assert.Equal("delay", issue["sendwhen"]);
      Assert.Equal("05", issue["delay"]);
      // LayoutList.none sends an empty layout field, not the word none.
      Assert.Equal("", issue["layout"]);
      Assert.Equal("0", issue["scrim"]);
      // A combined language goes as its codes joined by spaces.
      Assert.Equal("ru uk en", issue["lang"]);
    }

    /// <summary>
    /// A refused login, a blocked account, an account without newsletters and a refused issue each give false and their message.
    /// </summary>
    [Theory]
    [InlineData("author", "wrong", "city.news", "Неверный логин или пароль: author.")]
    [InlineData("blocked", "secret", "city.old", "Учетная запись заблокирована.")]
    [InlineData("empty", "secret", "city.news", "У вас нет ни одной рассылки.")]
    [InlineData("author", "secret", "no.such", "Сайт subscribe.ru не принял выпуск.")]
    public void TellsWhySendFailed(string login, string password, string code, string message)
    {
      SubscribeDotRu subscribe = new SubscribeDotRu(login, password, code, "", SubscribeDotRu.LayoutList.none, "Тема", "Текст", "");

      Assert.False(subscribe.Send());
      // A refusal by the site leaves Error false; only a failed connection sets it, as
      // TellsWhenSiteCannotBeReached shows.
      Assert.False(subscribe.Error);
      Assert.EndsWith(message, subscribe.Log[subscribe.Log.Count - 1]);
      Assert.Empty(site.Issues);
    }

    /// <summary>
    /// Without a connection the send fails with the error set and logged.
    /// </summary>
    [Fact]
    public void TellsWhenSiteCannotBeReached()
    {
      site.Stop();
      SubscribeDotRu subscribe = new SubscribeDotRu("author", "secret", "city.news", "", SubscribeDotRu.LayoutList.none, "Тема", "Текст", "");

      Assert.False(subscribe.Send());
      Assert.True(subscribe.Error);
      Assert.StartsWith("Error: ", subscribe.Log[1]);
      Assert.EndsWith("Не удалось соединиться с сайтом subscribe.ru.", subscribe.Log[2]);
    }

    /// <summary>
    /// The site's three pages are kept on request, none otherwise.
    /// </summary>
    [Fact]
    public void KeepsServerAnswersOnRequest()
    {
      SubscribeDotRu subscribe = new SubscribeDotRu("author", "secret", "city.news", "", SubscribeDotRu.LayoutList.none, "Тема", "Текст", "");

      subscribe.MemServerAnswers = true;
      Assert.True(subscribe.Send());
      // Index 1 is the author page listing city.news; index 2 is the answer to the issue.
      Assert.Equal(3, subscribe.ServerAnswers.Count);
      Assert.Contains("city.news", subscribe.ServerAnswers[1]);
      Assert.Contains("Выпуск принят", subscribe.ServerAnswers[2]);

      subscribe.MemServerAnswers = false;
      Assert.True(subscribe.Send());
      // With the setting off, the next send leaves the list empty.
      Assert.Empty(subscribe.ServerAnswers);
    }

    /// <summary>
    /// A send made inside a web request reports the site's host; none from localhost or outside a web request.
    /// </summary>
    [Fact]
    public void ReportsSendingHost()
    {
      SubscribeDotRu subscribe = new SubscribeDotRu("author", "secret", "city.news", "", SubscribeDotRu.LayoutList.none, "Тема", "Текст", "");

      Assert.True(subscribe.Send());
      // Outside a web request there is no host to report, so nothing is sent to the counter.
      Assert.Empty(site.Reports);

      HttpContext.Current = new HttpContext(new HttpRequest("", "http://example.org/news/", ""), new HttpResponse(TextWriter.Null));
      // Every send reports, not only the first, so three sends give three reports.
      for (int i = 0; i < 3; i++)
      {
        Assert.True(subscribe.Send());
      }
      Assert.Equal(new[] { "example.org", "example.org", "example.org" }, site.Reports);

      HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/news/", ""), new HttpResponse(TextWriter.Null));
      // A send from localhost is not reported; the count stays at 3.
      Assert.True(subscribe.Send());
      Assert.Equal(3, site.Reports.Count);
    }
  }
}
