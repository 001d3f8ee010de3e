using System;
using Xunit;

namespace Nemiro.AutoSubscribe.Tests
{
  /// <summary>
  /// The rules of the settings: the hour of sending and the length of the digest.
  /// </summary>
  public class SettingsTests
  {
    /// <summary>
    /// An hour over 23 is refused, through the property and through the constructor.
    /// </summary>
    [Fact]
    public void HourOver23Throws()
    {
      SubscribeDotRu subscribe = new SubscribeDotRu();
      subscribe.HourSend = 23;
      // Assert.Throws matches the exact type, so HourSend must throw a plain Exception, not a
      // subclass.
      Assert.Equal("Maximum value 23", Assert.Throws<Exception>(() => subscribe.HourSend = 24).Message);
      // The constructor's hour goes through the same check as the property.
      Assert.Equal("Maximum value 23", Assert.Throws<Exception>(() => new SubscribeDotRu("login", "password", "code", "", SubscribeDotRu.LayoutList.none, "subject", SubscribeDotRu.SendWhenList.later, "text", "", DateTime.Now.AddDays(1), 24)).Message);
    }

    /// <summary>
    /// A digest longer than 2048 characters is cut; a shorter one is kept whole.
    /// </summary>
    [Fact]
    public void LongDigestIsCut()
    {
      SubscribeDotRu subscribe = new SubscribeDotRu();
      subscribe.Digest = new string('a', 2048);
      Assert.Equal(2048, subscribe.Digest.Length);
      subscribe.Digest = new string('a', 3000);
      // The test allows a cut digest to be shorter than 2048 characters.
      Assert.True(subscribe.Digest.Length <= 2048);
    }
  }
}
