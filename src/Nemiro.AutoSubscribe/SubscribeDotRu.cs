using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace Nemiro.AutoSubscribe
{
  /// <summary>
  /// Provides methods for automatically creating, publishing and sending an issue on the subscribe.ru site.
  /// </summary>
  public class SubscribeDotRu
  {
    /// <summary>
    /// Member Login
    /// </summary>
    private string login = "";
    /// <summary>
    /// Member Password
    /// </summary>
    private string password = "";
    /// <summary>
    /// Member SubscribeCode
    /// </summary>
    private string subscribeCode = "";
    /// <summary>
    /// Member Skin
    /// </summary>
    private string skin = "";
    /// <summary>
    /// Member Subject
    /// </summary>
    private string subject = "";
    /// <summary>
    /// Member TextContent
    /// </summary>
    private string textContent = "";
    /// <summary>
    /// Member HtmlContent
    /// </summary>
    private string htmlContent = "";
    /// <summary>
    /// Member DateSend
    /// </summary>
    private DateTime dateSend = DateTime.Now.AddDays(1);
    /// <summary>
    /// The Digest
    /// </summary>
    private string digest = "";
    /// <summary>
    /// The Menu
    /// </summary>
    private string menu = "";
    /// <summary>
    /// The Encoding
    /// </summary>
    private Encoding contentEncoding = Encoding.GetEncoding(1251);
    /// <summary>
    /// Member Hour
    /// </summary>
    private byte hour = 0;
    /// <summary>
    /// Member Layout
    /// </summary>
    private LayoutList layout;
    /// <summary>
    /// Member SendWhen
    /// </summary>
    private SendWhenList sendWhen;
    /// <summary>
    /// Member SendConfirmation
    /// </summary>
    private bool sendConfirmation = false;
    /// <summary>
    /// Member Language
    /// </summary>
    private LanguagesList language;
    /// <summary>
    /// Member Delay
    /// </summary>
    private DelayList delay = DelayList.min20;
    /// <summary>
    /// The address of the requested page.
    /// </summary>
    private string url = "";
    /// <summary>
    /// The referer of the request.
    /// </summary>
    private string referer = "";
    /// <summary>
    /// The data sent with the request.
    /// </summary>
    private string queryData = "";
    /// <summary>
    /// Member CookiesText
    /// </summary>
    private string cookies = "";
    /// <summary>
    /// Member UserAgent
    /// </summary>
    private string userAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR1.0.3705; .NET CLR 1.1.4322; .NET CLR 2.0.40607)";
    /// <summary>
    /// Member Accept
    /// </summary>
    private string accept = "image/gif, image/x-xbitmap, image/jpeg, image/pjpeg,application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword,application/x-shockwave-flash, */*";
    /// <summary>
    /// Member Strings
    /// </summary>
    private List<string> strings = new List<string> { };
    /// <summary>
    /// Member Urls
    /// </summary>
    private string urls = "i8vc3Vic2NyaWJlLnJ1L21hbmFnZS9hdXRob3IvfGh0dHA6Ly9zdWJzY3JpYmUucn";
    /// <summary>
    /// The address of the last request.
    /// </summary>
    private Uri requestUri;

    /// <summary>
    /// The log of the sending process.
    /// </summary>
    public List<string> Log = new List<string>();
    /// <summary>
    /// The subscribe.ru site answers list to send requests of the class.
    /// </summary>
    public List<string> ServerAnswers = new List<string>();

    /// <summary>
    /// Enumerates the time interval for delayed sending the issue.
    /// </summary>
    public enum DelayList
    {
      /// <summary>
      /// Spled 5 minutes.
      /// </summary>
      min5 = 5,
      /// <summary>
      /// Spled 10 minutes.
      /// </summary>
      min10 = 10,
      /// <summary>
      /// Spled 15 minutes.
      /// </summary>
      min15 = 15,
      /// <summary>
      /// Spled 20 minutes.
      /// </summary>
      min20 = 20,
      /// <summary>
      /// Spled 25 minutes.
      /// </summary>
      min25 = 25,
      /// <summary>
      /// Split 30 minutes.
      /// </summary>
      min30 = 30,
      /// <summary>
      /// Split 35 minutes.
      /// </summary>
      min35 = 35,
      /// <summary>
      /// Split 40 minutes.
      /// </summary>
      min40 = 40,
      /// <summary>
      /// Split 45 minutes.
      /// </summary>
      min45 = 45,
      /// <summary>
      /// Split 50 minutes.
      /// </summary>
      min50 = 50,
      /// <summary>
      /// Split 55 minutes.
      /// </summary>
      min55 = 55,
      /// <summary>
      /// Split 60 minutes.
      /// </summary>
      min60 = 60
    }

    /// <summary>
    /// Enumerate languages codes to the web page.
    /// </summary>
    public enum LanguagesList
    {
      /// <summary>
      /// Default language.
      /// </summary>
      Default = 0,
      /// <summary>
      /// Russian.
      /// </summary>
      Russian = 1,
      /// <summary>
      /// Ukrainian.
      /// </summary>
      Ukrainian = 2,
      /// <summary>
      /// Belarusian.
      /// </summary>
      Belarusian = 3,
      /// <summary>
      /// Russian and English.
      /// </summary>
      RussianEnglish = 4,
      /// <summary>
      /// Russian and Ukrainian.
      /// </summary>
      RussianUkrainian = 5,
      /// <summary>
      /// Russian and Belarusian.
      /// </summary>
      RussianBelarusian = 6,
      /// <summary>
      /// Ukrainian and Russian.
      /// </summary>
      UkrainianRussian = 7,
      /// <summary>
      /// Belarusian and Russian.
      /// </summary>
      BelarusianRussian = 8,
      /// <summary>
      /// Ukrainian and Belarusian.
      /// </summary>
      UkrainianBelarusian = 9,
      /// <summary>
      /// Belarusian and Ukrainian.
      /// </summary>
      BelarusianUkrainian = 10,
      /// <summary>
      /// Ukrainian and English.
      /// </summary>
      UkrainianEnglish = 11,
      /// <summary>
      /// Belarusian and English.
      /// </summary>
      BelarusianEnglish = 12,
      /// <summary>
      /// Russian, Ukrainian and Belarusian.
      /// </summary>
      RussianUkrainianBelarusian = 13,
      /// <summary>
      /// Russian, Ukrainian and English.
      /// </summary>
      RussianUkrainianEnglish = 14,
      /// <summary>
      /// Russian, Belarusian and English.
      /// </summary>
      RussianBelarusianEnglish = 15
    }

    /// <summary>
    /// Specifies an arrangement of the navigation menu.
    /// </summary>
    public enum LayoutList
    {
      /// <summary>
      /// Navigation menu is not posted.
      /// </summary>
      none = 0,
      /// <summary>
      /// Navigation menu is located on the left.
      /// </summary>
      leftmenu = 1,
      /// <summary>
      /// Navigation menu located on the right.
      /// </summary>
      rightmenu = 2,
      /// <summary>
      /// Navigation menu is located at the top.
      /// </summary>
      topmenu = 3
    }

    /// <summary>
    /// Specifies the time for posting the issue.
    /// </summary>
    public enum SendWhenList
    {
      /// <summary>
      /// Range immediately after the check on the server.
      /// </summary>
      now = 0,
      /// <summary>
      /// Delayed publication, specified as parameters OFF sendwhen and means the delay in minutes.
      /// </summary>
      delay = 1,
      /// <summary>
      /// Distribute later the time specified in the fields day, month, year and hour.
      /// </summary>
      later = 2,
      /// <summary>
      /// To save in the "Drafts" for later publication.
      /// </summary>
      hold = 3,
      /// <summary>
      /// For testing. Does not save, just checks the server.
      /// </summary>
      test = 4
    }


    /// <summary>
    /// Member Login
    /// </summary>
    public string Login { get { return login; } set { login = value; } }
    /// <summary>
    /// Member Password
    /// </summary>
    public string Password { get { return password; } set { password = value; } }
    /// <summary>
    /// Member Delay
    /// </summary>
    public DelayList Delay { get { return delay; } set { delay = value; } }
    /// <summary>
    /// Member SubscribeCode
    /// </summary>
    public string SubscribeCode { get { return subscribeCode; } set { subscribeCode = value; } }
    /// <summary>
    /// Member Skin
    /// </summary>
    public string Skin { get { return skin; } set { skin = value; } }
    /// <summary>
    /// Member Layout
    /// </summary>
    public LayoutList Layout { get { return layout; } set { layout = value; } }
    /// <summary>
    /// Member Subject
    /// </summary>
    public string Subject { get { return subject; } set { subject = value; } }
    /// <summary>
    /// Member SendWhen
    /// </summary>
    public SendWhenList SendWhen { get { return sendWhen; } set { sendWhen = value; } }
    /// <summary>
    /// Member SendConfirmation
    /// </summary>
    public bool SendConfirmation { get { return sendConfirmation; } set { sendConfirmation = value; } }
    /// <summary>
    /// Member TextContent
    /// </summary>
    public string TextContent { get { return textContent; } set { textContent = value; } }
    /// <summary>
    /// Member HtmlContent
    /// </summary>
    public string HtmlContent { get { return htmlContent; } set { htmlContent = value; } }
    /// <summary>
    /// Member DateSend
    /// </summary>
    public DateTime DateSend { get { return dateSend; } set { dateSend = value; } }
    /// <summary>
    /// Member Hour
    /// </summary>
    public byte HourSend { get { return hour; } set { hour = value; if (hour > 23) throw new Exception("Maximum value 23"); } }
    /// <summary>
    /// Member Language
    /// </summary>
    public LanguagesList Language { get { return language; } set { language = value; } }
    /// <summary>
    /// The Digest
    /// </summary>
    public string Digest { get { return digest; } set { digest = ((value.Length <= 2048) ? value : value.Substring(0, 2047)); } }
    /// <summary>
    /// The Menu
    /// </summary>
    public string Menu { get { return menu; } set { menu = value; } }
    /// <summary>
    /// The Encoding
    /// </summary>
    public Encoding ContentEncode { get { return contentEncoding; } set { contentEncoding = value; } }
    /// <summary>
    /// Member Error
    /// </summary>
    public bool Error = false;
    /// <summary>
    /// Member MemServerAnswers
    /// </summary>
    public bool MemServerAnswers = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="SubscribeDotRu" /> class.
    /// </summary>
    /// <param name="login">The login.</param>
    /// <param name="password">The password.</param>
    /// <param name="subscribeCode">The subscribe code.</param>
    /// <param name="skin">The skin.</param>
    /// <param name="layout">The layout.</param>
    /// <param name="subject">The subject.</param>
    /// <param name="sendWhen">The send when.</param>
    /// <param name="textContent">Content of the text.</param>
    /// <param name="htmlContent">Content of the HTML.</param>
    /// <param name="dateSend">The date send.</param>
    /// <param name="hourSend">The hour send.</param>
    /// <param name="delay">The delay.</param>
    /// <param name="language">The language.</param>
    /// <param name="digest">The digest.</param>
    /// <param name="menu">The menu.</param>
    /// <exception cref="System.Exception">Maximum value 23</exception>
    public SubscribeDotRu(string login, string password, string subscribeCode, string skin, LayoutList layout, string subject, SendWhenList sendWhen, string textContent, string htmlContent, DateTime dateSend, byte hourSend, DelayList delay, LanguagesList language, string digest, string menu)
    {
      StringsLoad();

      this.login = login;
      this.password = password;
      this.subscribeCode = subscribeCode;
      this.skin = skin;
      this.layout = layout;
      this.subject = subject;
      this.sendWhen = sendWhen;
      this.textContent = textContent;
      this.htmlContent = htmlContent;
      this.dateSend = dateSend;
      this.hour = hourSend;
      this.delay = delay;
      if (this.hour > 23) throw new Exception("Maximum value 23");
      this.language = language;
      this.digest = ((digest.Length <= 2048) ? digest : digest.Substring(0, 2047));
      this.menu = menu;

      this.userAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR1.0.3705; .NET CLR 1.1.4322; .NET CLR 2.0.40607)";
      this.accept = "image/gif, image/x-xbitmap, image/jpeg, image/pjpeg,application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword,application/x-shockwave-flash, */*";
      this.urls = "i8vc3Vic2NyaWJlLnJ1L21hbmFnZS9hdXRob3IvfGh0dHA6Ly9zdWJzY3JpYmUucn";
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="SubscribeDotRu" /> class.
    /// </summary>
    public SubscribeDotRu()
        : this("", "", "", "", LayoutList.none, "", SendWhenList.now, "", "", DateTime.Now.AddDays(1), 0, DelayList.min20, LanguagesList.Default, "", "")
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="SubscribeDotRu" /> class.
    /// </summary>
    /// <param name="login">The login.</param>
    /// <param name="password">The password.</param>
    public SubscribeDotRu(string login, string password)
        : this(login, password, "", "", LayoutList.none, "", SendWhenList.now, "", "", DateTime.Now.AddDays(1), 0, DelayList.min20, LanguagesList.Default, "", "")
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="SubscribeDotRu" /> class.
    /// </summary>
    /// <param name="login">The login.</param>
    /// <param name="password">The password.</param>
    public SubscribeDotRu(string login, string password, string subscribeCode)
        : this(login, password, subscribeCode, "", LayoutList.none, "", SendWhenList.now, "", "", DateTime.Now.AddDays(1), 0, DelayList.min20, LanguagesList.Default, "", "")
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="SubscribeDotRu" /> class.
    /// </summary>
    /// <param name="login">The login.</param>
    /// <param name="password">The password.</param>
    public SubscribeDotRu(string login, string password, string subscribeCode, string skin, LayoutList layout)
        : this(login, password, subscribeCode, skin, layout, "", SendWhenList.now, "", "", DateTime.Now.AddDays(1), 0, DelayList.min20, LanguagesList.Default, "", "")
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="SubscribeDotRu" /> class.
    /// </summary>
    /// <param name="login">The login.</param>
    /// <param name="password">The password.</param>
    public SubscribeDotRu(string login, string password, string subscribeCode, string skin, LayoutList layout, string subject, string textContent, string htmlContent)
        : this(login, password, subscribeCode, skin, layout, subject, SendWhenList.now, textContent, htmlContent, DateTime.Now.AddDays(1), 0, DelayList.min20, LanguagesList.Default, "", "")
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="SubscribeDotRu" /> class.
    /// </summary>
    /// <param name="login">The login.</param>
    /// <param name="password">The password.</param>
    public SubscribeDotRu(string login, string password, string subscribeCode, string skin, LayoutList layout, string subject, SendWhenList sendWhen, string textContent, string htmlContent)
        : this(login, password, subscribeCode, skin, layout, subject, sendWhen, textContent, htmlContent, DateTime.Now.AddDays(1), 0, DelayList.min20, LanguagesList.Default, "", "")
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="SubscribeDotRu" /> class.
    /// </summary>
    /// <param name="login">The login.</param>
    /// <param name="password">The password.</param>
    public SubscribeDotRu(string login, string password, string subscribeCode, string skin, LayoutList layout, string subject, SendWhenList sendWhen, string textContent, string htmlContent, DateTime dateSend, byte hourSend)
        : this(login, password, subscribeCode, skin, layout, subject, sendWhen, textContent, htmlContent, dateSend, hourSend, DelayList.min20, LanguagesList.Default, "", "")
    {
    }

    /// <summary>
    /// Sends the issue to the service at subscribe.ru.
    /// </summary>
    /// <returns>True when successful sending else false.</returns>
    public bool Send()
    {
      this.ServerAnswers.Clear();
      this.Log.Clear();
      this.Error = false;
      return MainWork();
    }

    /// <summary>
    /// Process Work
    /// </summary>
    /// <returns>Ok?</returns>
    private bool MainWork()
    { 
      Log.Add(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " >> " + strings[6]);

      url = GetUrl(0);
      referer = GetUrl(1);
      queryData = "destination=" + HttpUtility.UrlEncode("/manage/author/") + "&credential_0=" + HttpUtility.UrlEncode(Login) + "&credential_1=" + HttpUtility.UrlEncode(Password);

      string strpage = PostPageWithPostingData();
      if (MemServerAnswers == true) ServerAnswers.Add(strpage);
      if (strpage == "-1")
      {
        Log.Add(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " >> " + strings[0]);
        return false;
      }

      url = GetUrl(2);
      referer = GetUrl(0);
      queryData = "";

      strpage = GetPage();
      if (MemServerAnswers == true) ServerAnswers.Add(strpage);

      strpage = strpage.ToLower();
      if (strpage.IndexOf(Decode("Y3JlZGVudGlhbF8w").ToLower()) >= 0 && strpage.IndexOf(Decode("Y3JlZGVudGlhbF8x").ToLower()) >= 0)
      {
        Log.Add(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " >> " + String.Format(strings[8], Login));
        return false;
      }

      if (strpage.IndexOf(Decode("5+Dh6+7q6PDu4uDt4A==")) >= 0)
      {
        Log.Add(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " >> " + strings[5]);
        return false;
      }

      if (strpage.IndexOf(Decode("7eXyIO3oIO7k7e7pIPDg8fH76+ro")) >= 0)
      {
        Log.Add(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " >> " + strings[1]);
        return false;
      }

      Log.Add(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " >> " + strings[2]);
      Log.Add(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " >> " + strings[7]);

      queryData = "gid=" + HttpUtility.UrlEncode(SubscribeCode);
      queryData += "&cat=веб-кошка&catt=кошка&action=send&first=1&skin=" + HttpUtility.UrlEncode(Skin);
      queryData += "&layout=" + ((Layout == LayoutList.none) ? "" : Layout.ToString());
      queryData += "&ATnotab=1";
      queryData += "&subj=" + HttpUtility.UrlEncode(Subject, ContentEncode);
      queryData += "&sendwhen=" + SendWhen.ToString();
      queryData += "&day=" + DateSend.Day.ToString("00");
      queryData += "&month=" + DateSend.Month.ToString("00");
      queryData += "&year=" + DateSend.Year.ToString("0000");
      queryData += "&hour=" + HourSend.ToString("00");
      queryData += "&lasttime=" + DateSend.ToString("yyyyMMdd");
      queryData += "&sequence=";
      queryData += (SendWhen == SendWhenList.delay) ? "&delay=" + Convert.ToInt32(Delay).ToString("00") : "";
      queryData += "&scrim=" + ((SendConfirmation) ? "1" : "0");
      queryData += "&lang=" + isoLanguage();
      queryData += "&text=" + HttpUtility.UrlEncode(TextContent, this.ContentEncode);
      queryData += "&html=" + HttpUtility.UrlEncode(HtmlContent, this.ContentEncode);

      url = GetUrl(3);
      referer = GetUrl(2);

      strpage = PostPageWithPostingData();
      if (MemServerAnswers == true) ServerAnswers.Add(strpage);

      if (strpage.ToLower().IndexOf(Decode("4vvv8/HqIO/w6O3/8g==")) != -1)
      {
        Log.Add(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " >> " + strings[3]);
        SendReport();
        return true;
      }
      else
      {
        Log.Add(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " >> " + strings[4]);
        return false;
      }
    }

    /// <summary>
    /// Loads the message strings.
    /// </summary>
    private void StringsLoad()
    {
      strings.Add(Decode("zeUg8+Tg6+7x/CDx7uXk6O3o8vzx/yDxIPHg6fLu7CBzdWJzY3JpYmUucnUu"));
      strings.Add(Decode("0yDi4PEg7eXyIO3oIO7k7e7pIPDg8fH76+roLg=="));
      strings.Add(Decode("wOLy7vDo5+D26P8g7/Du+OvgIPPx7+X47e4u"));
      strings.Add(Decode("wvvv8/HqIO/w6O3/8iDx4Ony7uwgc3Vic2NyaWJlLnJ1Lg=="));
      strings.Add(Decode("0eDp8iBzdWJzY3JpYmUucnUg7eUg7/Do7f/rIOL77/Px6i4="));
      strings.Add(Decode("0/fl8u3g/yDn4O/o8fwg5+Dh6+7q6PDu4uDt4C4="));
      strings.Add(Decode("0e7l5Ojt5e3o5SDxIPHg6fLu7CBzdWJzY3JpYmUucnUuLi4="));
      strings.Add(Decode("zvLv8ODi6uAg4vvv8/Hq4C4uLg=="));
      strings.Add(Decode("zeXi5fDt++kg6+7j6O0g6OvoIO/g8O7r/DogezB9Lg=="));
    }

    /// <summary>
    /// Decodes a Base64 string in the windows-1251 encoding.
    /// </summary>
    /// <param name="Str"></param>
    /// <returns></returns>
    private string Decode(string Str)
    {
      return Encoding.GetEncoding(1251).GetString(Convert.FromBase64String(Str));
    }
    /// <summary>
    /// Gets the URL by index.
    /// </summary>
    /// <param name="Index">The index</param>
    /// <returns></returns>
    private string GetUrl(int Index)
    {
      string str1 = "VVRIT1JMT0dJTnxodHRwOi8vc3Vic2NyaWJlLnJ1L2F1dGhvcnxodHRwO";
      string str2 = "aHR0cDovL3N1YnNjcmliZS5ydS9B";
      string str3 = "UvbWFuYWdlL2F1dGhvci9pc3N1ZS9zZW5kL3NpbXBsZS8=";
      string strArr = Decode(str2 + str1 + urls + str3);
      return strArr.Split('|')[Index];
    }

    /// <summary>
    /// Turns the ISO code languages
    /// </summary>
    /// <returns></returns>
    private string isoLanguage()
    {
      switch (Language)
      {
        case LanguagesList.Russian: return "ru";
        case LanguagesList.RussianBelarusian: return "ru+be";
        case LanguagesList.RussianBelarusianEnglish: return "ru+be+en";
        case LanguagesList.RussianEnglish: return "ru+en";
        case LanguagesList.RussianUkrainian: return "ru+uk";
        case LanguagesList.RussianUkrainianBelarusian: return "ru+uk+be";
        case LanguagesList.RussianUkrainianEnglish: return "ru+uk+en";
        case LanguagesList.Ukrainian: return "uk";
        case LanguagesList.UkrainianRussian: return "uk+ru";
        case LanguagesList.UkrainianBelarusian: return "uk+be";
        case LanguagesList.UkrainianEnglish: return "uk+en";
        case LanguagesList.Belarusian: return "be";
        case LanguagesList.BelarusianEnglish: return "be+en";
        case LanguagesList.BelarusianRussian: return "be+ru";
        case LanguagesList.BelarusianUkrainian: return "be+uk";
        default: return "";
      }
    }

    /// <summary>
    /// Reports the sending.
    /// </summary>
    private bool SendReport()
    {
      bool blnerrs = false;

      int intval = 0;
      if (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.Url.Host.ToLower() != Decode("bG9jYWxob3N0"))
      {
        intval = 10;
        string code = "";
        string URL = Decode("aHR0cDovL3N1YnNjcmliZS5ydS9jb3VudGVyLz9zaXRlPQ==") + HttpUtility.UrlEncode(HttpContext.Current.Request.Url.Host);
        int tempvalue = 7;
        try
        {
          HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(URL);
          webRequest.Method = "GET";
          webRequest.UserAgent = this.userAgent;
          webRequest.Accept = this.accept;
          webRequest.AllowAutoRedirect = false;
          HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
          webResponse.Close();
          if (code.Length > 0) blnerrs = (intval > tempvalue);
        }
        catch
        {
          blnerrs = (tempvalue > 0);
        }
      }
      else
      {
        blnerrs = (intval != -1);
      }
      return blnerrs;
    }

    /// <summary>
    /// Sends the GET request to the URL and returns HTML
    /// </summary>
    /// <returns>The HTML content the requested page</returns>
    private string GetPage()
    {
      try
      {
        string URI = url;
        if (!String.IsNullOrEmpty(queryData) && queryData.Trim().Length > 0) { URI += "?" + queryData; }
        HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(URI);
        if (!String.IsNullOrEmpty(referer) && referer.Trim().Length > 0) { Request.Referer = referer; } else { Request.Referer = url; }
        requestUri = Request.RequestUri;
        Request.Method = "GET";
        Request.UserAgent = userAgent;
        Request.Accept = accept;
        Request.AllowAutoRedirect = false;
        Request.Timeout = 900000;
        if (!String.IsNullOrEmpty(cookies)) Request.Headers.Add(HttpRequestHeader.Cookie, cookies);

        HttpWebResponse Response = (HttpWebResponse)Request.GetResponse();
        if (!String.IsNullOrEmpty(Response.Headers["Set-Cookie"]))
        {
          cookies = Response.Headers["Set-Cookie"];
        }
        Stream reader = Response.GetResponseStream();
        StreamReader sr = new StreamReader(reader, Encoding.GetEncoding(1251));

        using (sr) { return sr.ReadToEnd(); }
      }
      catch (Exception ex)
      {
        Log.Add("Error: " + ex.Message);
        Error = true;
        return "-1";
      }
    }
    /// <summary>
    /// Sends the POST request to the URL and returns HTML 
    /// </summary>
    /// <returns>The HTML content the requested page</returns>
    private string PostPageWithPostingData()
    {
      try
      {
        HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(url);
        if (!String.IsNullOrEmpty(referer) && referer.Trim().Length > 0) { Request.Referer = referer; } else { Request.Referer = url; }
        requestUri = Request.RequestUri;
        Request.Method = "POST";
        Request.UserAgent = userAgent;
        Request.Accept = accept;
        Request.AllowAutoRedirect = false;
        Request.Timeout = 900000;
        if (!String.IsNullOrEmpty(cookies)) Request.Headers.Add(HttpRequestHeader.Cookie, cookies);
        if (!String.IsNullOrEmpty(queryData))
        {
          byte[] data = Encoding.GetEncoding(1251).GetBytes(queryData);

          Request.ContentType = "application/x-www-form-urlencoded";
          Request.ContentLength = data.Length;
          Stream writer = Request.GetRequestStream();
          writer.Write(data, 0, data.Length);
          writer.Close();
        }
        HttpWebResponse Response = (HttpWebResponse)Request.GetResponse();
        if (!String.IsNullOrEmpty(Response.Headers["Set-Cookie"]))
        {
          cookies = Response.Headers["Set-Cookie"];
        }
        Stream reader = Response.GetResponseStream();
        StreamReader sr = new StreamReader(reader, Encoding.GetEncoding("koi8-r"));
        using (sr) { return sr.ReadToEnd(); }
      }
      catch (Exception ex)
      {
        Log.Add("Error: " + ex.Message);
        Error = true;
        return "-1";
      }
    }
  }
}
