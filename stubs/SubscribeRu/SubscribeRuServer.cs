// A stand-in for the subscribe.ru author area: logs authors in from an accounts file, shows their page, takes issues and reports.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace SubscribeRu
{
  /// <summary>
  /// A stand-in for the subscribe.ru author area, on System.Net.HttpListener.
  /// </summary>
  public class SubscribeRuServer
  {
    /// <summary>
    /// The listener of the stand-in.
    /// </summary>
    private HttpListener listener = new HttpListener();
    /// <summary>
    /// The accounts by login: login, password, active or blocked, newsletter codes.
    /// </summary>
    private Dictionary<string, string[]> accounts = new Dictionary<string, string[]>();
    /// <summary>
    /// The logins by session id.
    /// </summary>
    private Dictionary<string, string> sessions = new Dictionary<string, string>();
    /// <summary>
    /// The encoding of the pages and of the issue form.
    /// </summary>
    private Encoding windows1251 = Encoding.GetEncoding(1251);

    /// <summary>
    /// The issues accepted, each with all the fields of its form.
    /// </summary>
    public List<NameValueCollection> Issues = new List<NameValueCollection>();
    /// <summary>
    /// The hosts reported to the counter.
    /// </summary>
    public List<string> Reports = new List<string>();

    /// <summary>
    /// Initializes a new instance of the <see cref="SubscribeRuServer" /> class.
    /// </summary>
    /// <param name="port">The port to listen on.</param>
    /// <param name="accountsPath">The accounts file; null for accounts.txt beside the program.</param>
    public SubscribeRuServer(int port, string accountsPath)
    {
      foreach (string line in File.ReadAllLines(accountsPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.txt")))
      {
        string[] account = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (account.Length == 4 && !line.StartsWith("#")) accounts[account[0]] = account;
      }
      listener.Prefixes.Add("http://*:" + port + "/");
    }

    /// <summary>
    /// Starts answering requests on a thread of its own.
    /// </summary>
    public void Start()
    {
      listener.Start();
      new Thread(() =>
      {
        while (listener.IsListening)
        {
          HttpListenerContext context;
          try { context = listener.GetContext(); } catch (Exception) { return; }
          try
          {
            Answer(context);
          }
          catch (Exception ex)
          {
            Console.WriteLine(ex);
            context.Response.StatusCode = 500;
            context.Response.Close();
          }
        }
      }) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Stops the stand-in.
    /// </summary>
    public void Stop()
    {
      listener.Close();
    }

    /// <summary>
    /// Answers one request.
    /// </summary>
    private void Answer(HttpListenerContext context)
    {
      HttpListenerRequest request = context.Request;
      HttpListenerResponse response = context.Response;
      string path = request.Url.AbsolutePath;
      string login = SessionLogin(request.Headers["Cookie"]);
      NameValueCollection form = (request.HttpMethod == "POST" && (request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
        ? HttpUtility.ParseQueryString(new StreamReader(request.InputStream, windows1251).ReadToEnd(), windows1251) : new NameValueCollection();
      string page;
      Encoding encoding = windows1251;
      if (path == "/AUTHORLOGIN")
      {
        string[] account;
        if (accounts.TryGetValue(form["credential_0"] ?? "", out account) && account[1] == form["credential_1"])
        {
          string id = Guid.NewGuid().ToString("N");
          sessions[id] = account[0];
          response.AppendHeader("Set-Cookie", "session=" + id + "; path=/");
          response.Redirect(form["destination"] ?? "/manage/author/");
        }
        else
        {
          response.Redirect("/author");
        }
        page = "";
      }
      else if (path == "/counter/")
      {
        Reports.Add(request.QueryString["site"]);
        Console.WriteLine("Report: " + request.QueryString["site"]);
        page = "";
      }
      else if (path == "/manage/author/issue/send/simple/" && request.HttpMethod == "POST")
      {
        page = Page(TakeIssue(login, form));
        encoding = Encoding.GetEncoding("koi8-r");
      }
      else if (path == "/manage/author/" && login != null)
      {
        page = Page(AuthorPage(accounts[login]));
      }
      else if (path == "/manage/author/" || path == "/author")
      {
        page = Page("<form method=\"post\" action=\"/AUTHORLOGIN\"><input type=\"hidden\" name=\"destination\" value=\"/manage/author/\" />"
          + "<input name=\"credential_0\" /><input type=\"password\" name=\"credential_1\" /><input type=\"submit\" /></form>");
      }
      else
      {
        response.StatusCode = 404;
        page = Page("Not found");
      }
      byte[] data = encoding.GetBytes(page);
      response.ContentType = "text/html; charset=" + encoding.WebName;
      response.ContentLength64 = data.Length;
      response.OutputStream.Write(data, 0, data.Length);
      response.Close();
    }

    /// <summary>
    /// Finds the login of the session named in the Cookie header.
    /// </summary>
    /// <returns>The login, or null without a valid session.</returns>
    private string SessionLogin(string cookie)
    {
      int start = (cookie == null) ? -1 : cookie.IndexOf("session=");
      if (start < 0) return null;
      start += "session=".Length;
      int end = cookie.IndexOf(';', start);
      string login;
      sessions.TryGetValue((end < 0) ? cookie.Substring(start) : cookie.Substring(start, end - start), out login);
      return login;
    }

    /// <summary>
    /// The author's page: a blocked account, no newsletters, or the list of the newsletters.
    /// </summary>
    private string AuthorPage(string[] account)
    {
      if (account[2] == "blocked") return "Ваша учетная запись заблокирована.";
      if (account[3] == "none") return "У вас нет ни одной рассылки.";
      return "Ваши рассылки: " + account[3].Replace(",", ", ");
    }

    /// <summary>
    /// Checks an issue form and keeps the issue when it is accepted.
    /// </summary>
    /// <returns>The text of the answer.</returns>
    private string TakeIssue(string login, NameValueCollection form)
    {
      string sendWhen = form["sendwhen"];
      int delay;
      DateTime date;
      if (login == null) return "Выпуск не принят: войдите в раздел автора.";
      if (Array.IndexOf(accounts[login][3].Split(','), form["gid"]) < 0) return "Выпуск не принят: у вас нет рассылки " + form["gid"] + ".";
      if (String.IsNullOrEmpty(form["subj"])) return "Выпуск не принят: нет темы.";
      if (String.IsNullOrEmpty(form["text"]) && String.IsNullOrEmpty(form["html"])) return "Выпуск не принят: нет текста.";
      if (Array.IndexOf(new string[] { "now", "delay", "later", "hold", "test" }, sendWhen) < 0) return "Выпуск не принят: неверный способ отправки " + sendWhen + ".";
      if (sendWhen == "delay" && !(Int32.TryParse(form["delay"], out delay) && delay >= 5 && delay <= 60)) return "Выпуск не принят: задержка должна быть от 5 до 60 минут.";
      if (sendWhen == "later" && !(DateTime.TryParseExact(form["year"] + form["month"] + form["day"] + form["hour"], "yyyyMMddHH", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) && date > DateTime.Now))
      {
        return "Выпуск не принят: неверная дата отправки.";
      }
      Console.WriteLine("Issue: " + form["gid"] + ", " + sendWhen + ", " + form["subj"]);
      if (sendWhen != "test") Issues.Add(form);
      return "Выпуск принят.";
    }

    /// <summary>
    /// Wraps a text in a page.
    /// </summary>
    private string Page(string text)
    {
      return "<html><head><title>Subscribe.Ru</title></head><body>" + text + "</body></html>";
    }
  }
}
