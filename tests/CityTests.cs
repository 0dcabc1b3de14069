using TMPro;
using UnityEngine;
using Xunit;

public class CityTests : GameTest
{
    [Fact]
    public void TimerCountsDownPlaysEachCueOnceThenLoadsTheScoreScreenOnce()
    {
        int loads = 0;
        Engine.AddScene("TelaPontos", () => loads++);
        GameTimer timer = Add<GameTimer>();
        timer.timerText = Add<TextMeshProUGUI>();
        timer.audioSource = Add<AudioSource>();
        timer.startMinutes = 0.25f;
        timer.startAudio = new AudioClip("inicio");
        timer.halfTimeAudio = new AudioClip("metade");
        timer.last10SecondsAudio = new AudioClip("7s");
        timer.FinalSucessAudio = new AudioClip("2s");

        Engine.Run(0.5f);
        Assert.Equal("00:14", timer.timerText.text);
        Engine.Run(13.9f);
        Assert.Equal(new[] { "inicio", "metade", "7s", "2s" }, Played(timer.audioSource));
        Assert.Equal(0, loads);

        Engine.Run(1f);
        Assert.Equal("00:00", timer.timerText.text);
        Assert.Equal(1, loads);
    }
}
