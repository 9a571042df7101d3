using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartFadesInPlaysMenuAmbienceAndHidesContinueWithoutSave()
    {
        Play.Launch();
        Image fade = Play.Find("ScreenFade").GetComponent<Image>();
        Play.Do("wait 0.5");
        Assert.InRange(fade.color.a, 0.2f, 0.8f);
        Play.Do("wait 1");
        Assert.False(fade.enabled);
        Assert.Contains("sound: ambience7", Play.Log);
        Assert.DoesNotContain("button Continue", Play.Look());
    }
}
