/*
 * Drives the chest beam, the damageable target and the score counter through the GameTest harness.
 * Each test builds objects with Add and Box, moves the clock with Engine.Frame and Engine.Run,
 * then checks positions, materials, particle state and the clips each AudioSource has played.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class TargetTests : GameTest
{
    /// <summary>
    /// Gives each target its own AudioSource, so a test can tell hit and break sounds apart from
    /// the shooter's beam sound.
    /// </summary>
    static DamageableMaterial Target(float x, float y, float z)
    {
        DamageableMaterial target = Add<DamageableMaterial>("alvo", x, y, z);
        Box(target, 2);
        (target.audioSource, target.hitSound, target.completeSound) = (Add<AudioSource>(), new AudioClip("impacto"), new AudioClip("quebrou"));
        return target;
    }

    [Fact]
    public void BeamGoesAlongTheShootersForwardHitsTheFirstColliderAndOneIsOutAtATime()
    {
        ChestBeamPro shooter = Add<ChestBeamPro>("jogador");
        (shooter.chestPoint, shooter.beamPrefab) = (At(0, 1, 0), Engine.Prefab("raio"));
        shooter.beamPrefab.AddComponent<Renderer>();
        (shooter.audioSource, shooter.beamSound) = (Add<AudioSource>(), new AudioClip("raio"));
        shooter.transform.forward = Vector3.right;
        DamageableMaterial target = Target(20, 1, 0);

        // R fires the beam just as FireButtonPressed does, and the target at x=20 hears one impact
        // on the first frame.
        Engine.Press(KeyCode.R);
        Engine.Frame();
        Transform beam = Object.FindFirstObjectByType<Renderer>().transform;
        // The beam's midpoint sits at x=15 with a y-scale of 15, and its local up axis is turned
        // to lie along the shooter's forward.
        Near(new Vector3(15, 1, 0), beam.position);
        Near(new Vector3(0.9f, 15, 0.9f), beam.localScale);
        Near(Vector3.right, beam.rotation * Vector3.up);
        Assert.Equal(new[] { "impacto" }, Played(target.audioSource));

        // This second shot comes while the first beam is still out, so it is ignored: the beam
        // sound count stays at one even after the beam is gone 0.4 s later.
        shooter.FireButtonPressed();
        Engine.Run(0.4f);
        Assert.Null(Object.FindFirstObjectByType<Renderer>());
        Assert.Single(shooter.audioSource.played);

        // A wall at x=10 stands between shooter and target, so the next shot plays its own sound
        // but the target gets no second impact.
        Box(Add<Transform>("parede", 10, 1, 0), 1);
        shooter.FireButtonPressed();
        Engine.Frame();
        Assert.Equal(2, shooter.audioSource.played.Count);
        Assert.Single(target.audioSource.played);
    }

    [Fact]
    public void HitFlashesShowsTheBarAboveFacingLikeTheCameraThenHidesIt()
    {
        Camera cam = Add<Camera>("camera");
        cam.gameObject.tag = "MainCamera";
        cam.transform.forward = new Vector3(0, -1, 1);
        DamageableMaterial target = Target(0, 1, 0);
        Renderer look = target.gameObject.AddComponent<Renderer>();
        (look.material, target.flashMaterial) = (new Material("tijolo"), new Material("branco"));
        (target.healthBar, target.healthFill) = (new GameObject("barra"), Add<RectTransform>());
        // The fill starts 3 wide, so the drop to 2 after a single hit shows that the width follows
        // the remaining health.
        target.healthFill.sizeDelta = new Vector2(3, 1);
        Engine.Frame();
        Assert.False(target.healthBar.activeSelf);

        target.TakeHit();
        Engine.Frame();
        Assert.Equal("branco", look.material.name);
        Assert.True(target.healthBar.activeSelf);
        // The target stands at y=1, so the bar floats 3 units above it and turns to face the same
        // way as the camera.
        Near(new Vector3(0, 4, 0), target.healthBar.transform.position);
        Near(cam.transform.forward, target.healthBar.transform.forward);
        Assert.Equal(2f, target.healthFill.sizeDelta.x, 3);
        // The white flash lasts about 0.1 s before the brick material is restored, and the bar
        // stays up for roughly 3 s more.
        Engine.Run(0.1f);
        Assert.Equal("tijolo", look.material.name);
        Engine.Run(3f);
        Assert.False(target.healthBar.activeSelf);
    }

    [Fact]
    public void BreakingGivesThePointsOnceStopsTheLoopBouncesAndGoesAfterTheEffect()
    {
        ScoreManager score = Add<ScoreManager>();
        DamageableMaterial target = Target(0, 1, 0);
        (target.healthBar, target.loopFX, target.completeFX) = (new GameObject("barra"), Add<ParticleSystem>(), Add<ParticleSystem>());
        ParticleSystem.MainModule effect = target.completeFX.main;
        effect.duration = 1f;
        Engine.Frame();
        Assert.True(target.loopFX.isPlaying);

        // The fourth hit breaks the target: three impact clips and then the break clip, with 10
        // points added only once.
        for (int i = 0; i < 4; i++)
            target.TakeHit();
        Assert.Equal(10, score.points);
        Assert.False(target.healthBar.activeSelf);
        Assert.False(target.loopFX.isPlaying);
        Assert.True(target.completeFX.isPlaying);
        Assert.Equal(new[] { "impacto", "impacto", "impacto", "quebrou" }, Played(target.audioSource));

        // After 0.12 s the bounce has the scale at 1.25.
        Engine.Run(0.12f);
        Assert.Equal(1.25f, target.transform.localScale.x, 2);
        // With the break effect set to 1 s, the target still exists at 1.12 s and is gone by 1.32
        // s.
        Engine.Run(1f);
        Assert.NotNull(Object.FindFirstObjectByType<DamageableMaterial>());
        Engine.Run(0.2f);
        Assert.Null(Object.FindFirstObjectByType<DamageableMaterial>());
    }

    [Fact]
    public void ScoreShowsTheMatchTotal()
    {
        ScoreManager score = Add<ScoreManager>();
        score.scoreText = Add<TextMeshProUGUI>();
        Engine.Frame();
        // The score text is filled in on the first frame, before any points arrive, and afterwards
        // it shows the running total.
        Assert.Equal("Pontos: 0", score.scoreText.text);
        score.AddPoints(10);
        score.AddPoints(5);
        Assert.Equal("Pontos: 15", score.scoreText.text);
    }
}
