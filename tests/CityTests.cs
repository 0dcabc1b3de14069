/*
 * Tests the city-scene helpers: the countdown timer with its audio cues and scene change, the
 * loading bar, the FPS label, the pause menu, the billboard, footsteps, scene loading and the
 * social link. Scene loads are counted through callbacks registered with Engine.AddScene, so each
 * test can check how many times a scene was loaded. Time passes through Engine.Run and
 * Engine.Frame, and Engine.frameStep changes the length of a frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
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
        // By 14.4 s all four cues have played once, in this order, and no scene has been loaded
        // yet.
        Assert.Equal(new[] { "inicio", "metade", "7s", "2s" }, Played(timer.audioSource));
        Assert.Equal(0, loads);

        Engine.Run(1f);
        Assert.Equal("00:00", timer.timerText.text);
        // At 15.4 s the label stays at "00:00" and the score scene has been loaded exactly once,
        // even though time kept running after zero.
        Assert.Equal(1, loads);
    }

    [Fact]
    public void TimerStopsStartsAndResets()
    {
        GameTimer timer = Add<GameTimer>();
        timer.timerText = Add<TextMeshProUGUI>();
        Engine.Run(1.5f);
        timer.StopTimer();
        Engine.Run(1f);
        // With the default one-minute timer stopped at 1.5 s, one more second leaves 58.5 s.
        Assert.Equal(58.5f, timer.GetRemainingTime(), 2);
        timer.ResetTimer();
        Assert.Equal("01:00", timer.timerText.text);
        timer.StartTimer();
        Engine.Run(0.5f);
        // ResetTimer puts the timer back to a full 60 s. After StartTimer, 0.5 s of running leaves
        // 59.5 s.
        Assert.Equal(59.5f, timer.GetRemainingTime(), 2);
    }

    [Fact]
    public void LoadingRisesWithTimeThenLoadsTheCityASecondAfterFull()
    {
        int loads = 0;
        Engine.AddScene("Cidade_Desktop", () => loads++);
        LoadingScene loading = Add<LoadingScene>();
        (loading.progressBar, loading.percentText, loading.loadingTime) = (Add<Slider>(), Add<TextMeshProUGUI>(), 1f);
        // With loadingTime 1, the bar is at 50% after 0.5 s. At 1.05 s it reads exactly 100%, so
        // it is clamped at full.
        Engine.Run(0.5f);
        Assert.Equal("50%", loading.percentText.text);
        Assert.Equal(0.5f, loading.progressBar.value, 3);
        Engine.Run(0.55f);
        Assert.Equal(("100%", 1f), (loading.percentText.text, loading.progressBar.value));
        Engine.Run(0.9f);
        Assert.Equal(0, loads);
        Engine.Run(0.2f);
        // The city scene loads between 1.95 s and 2.15 s, that is, about a second after the bar
        // filled at 1 s.
        Assert.Equal(1, loads);
    }

    [Fact]
    public void FpsShowsTheSmoothedRateInGreenYellowOrRed()
    {
        FPSCounter fps = Add<FPSCounter>();
        fps.fpsText = Add<TextMeshProUGUI>();
        // Frame lengths of 0.02, 0.025 and 0.05 s give 50, 40 and 20 FPS. Each rate runs 200
        // frames so the smoothed value settles before the text and colour are checked.
        foreach ((float step, string text, Color color) in new[] { (0.02f, "FPS: 50", Color.green), (0.025f, "FPS: 40", Color.yellow), (0.05f, "FPS: 20", Color.red) })
        {
            Engine.frameStep = step;
            Engine.Run(200 * step);
            Assert.Equal((text, color), (fps.fpsText.text, fps.fpsText.color));
        }
    }

    [Fact]
    public void EscapeShowsThePauseMenuWhichHidesAndQuits()
    {
        DestroyObjectButton pause = Add<DestroyObjectButton>();
        pause.objetoParaOcultar = new GameObject("menu");
        pause.objetoParaOcultar.SetActive(false);
        (Cursor.visible, Cursor.lockState) = (false, CursorLockMode.Locked);
        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        // Escape shows the hidden menu and frees the cursor: it becomes visible and unlocked.
        Assert.Equal((true, true, CursorLockMode.None), (pause.objetoParaOcultar.activeSelf, Cursor.visible, Cursor.lockState));
        pause.OcultarObjeto();
        Assert.False(pause.objetoParaOcultar.activeSelf);
        pause.FecharJogo();
        Assert.True(Engine.quit);
    }

    [Fact]
    public void BarFacesLikeTheMainCamera()
    {
        Camera cam = Add<Camera>("camera");
        cam.gameObject.tag = "MainCamera";
        // The camera looks diagonally down. After one frame the bar must face the same direction,
        // not toward the camera.
        cam.transform.forward = new Vector3(1, -1, 1);
        HealthBarBillboard bar = Add<HealthBarBillboard>();
        Engine.Frame();
        Near(cam.transform.forward, bar.transform.forward);
    }

    [Fact]
    public void FootstepPlaysOneOfTheClipsAtAVariedPitchOrNothingWithoutClips()
    {
        Footsteps steps = Add<Footsteps>();
        steps.audioSource = Add<AudioSource>();
        // With no footstep clips set, nothing is played.
        steps.PlayFootstep();
        Assert.Empty(steps.audioSource.played);
        steps.footstepSounds = new[] { new AudioClip("passo1"), new AudioClip("passo2") };
        steps.PlayFootstep();
        Assert.Contains(steps.audioSource.played[0], steps.footstepSounds);
        // The pitch is varied by at most 5% either way.
        Assert.InRange(steps.audioSource.pitch, 0.95f, 1.05f);
    }

    [Fact]
    public void SceneButtonReplacesTheOpenScene()
    {
        Engine.AddScene("Menu", () => Add<OpenLinks>());
        Add<SceneLoader>().LoadScene("Menu");
        Engine.Frame();
        // The loaded scene replaces the open one, so the SceneLoader is gone after the frame and
        // the Menu scene's OpenLinks is present.
        Assert.Null(Object.FindFirstObjectByType<SceneLoader>());
        Assert.NotNull(Object.FindFirstObjectByType<OpenLinks>());
    }

    [Fact]
    public void SocialLinkOpensTheInstagramAddress()
    {
        Add<OpenLinks>().OpenInstagram();
        // The opened address is checked in the captured log output.
        Assert.Contains("https://www.instagram.com/exemplo_oficial/", log.ToString());
    }
}
