/*
 * Tests the healing zone and the proximity music zone: what happens while a "Player"-tagged box is
 * inside an area and after it leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ZoneTests : GameTest
{
    // The player's body, tagged and with its collider, under the object that holds PlayerHealth.
    static PlayerHealth Player(int health)
    {
        PlayerHealth player = Add<PlayerHealth>("jogador", 10, 0, 0);
        (player.currentHealth, player.healthBar) = (health, Add<Slider>());
        // The tagged body sits under the PlayerHealth object, so the zone must reach the health
        // through the body's parent.
        Transform body = Box(Add<Transform>("corpo", 10, 0, 0), 1, "Player").transform;
        body.parent = player.transform;
        return player;
    }

    static HealthRegeneration Zone()
    {
        HealthRegeneration zone = Add<HealthRegeneration>("cura");
        // The zone heals 10 per second in 0.5 s ticks, which is 5 health and one heal sound per
        // tick.
        Box(zone, 4, "Untagged", true);
        (zone.healPerSecond, zone.healInterval, zone.healingEffect) = (10f, 0.5f, Add<ParticleSystem>());
        (zone.audioSource, zone.healSound) = (Add<AudioSource>(), new AudioClip("cura"));
        return zone;
    }

    [Fact]
    public void ZoneHealsThePlayerInsideEachIntervalAndStopsOnLeaving()
    {
        HealthRegeneration zone = Zone();
        PlayerHealth player = Player(50);
        Engine.Frame();
        player.transform.position = Vector3.zero;
        // 1.05 s inside covers two ticks: 50 + 5 + 5 = 60, and the slider reads 60/100 = 0.6.
        Engine.Run(1.05f);
        Assert.Equal(60, player.currentHealth);
        Assert.Equal(0.6f, player.healthBar.value, 3);
        Assert.Equal(new[] { "cura", "cura" }, Played(zone.audioSource));
        Assert.True(zone.healingEffect.isPlaying);

        player.transform.position = new Vector3(10, 0, 0);
        Engine.Run(1f);
        Assert.Equal(60, player.currentHealth);
        Assert.False(zone.healingEffect.isPlaying);
    }

    [Fact]
    public void ZoneHealsUpToTheMaximumAndNeverTheDead()
    {
        HealthRegeneration zone = Zone();
        PlayerHealth player = Player(98);
        player.transform.position = Vector3.zero;
        // From 98 the first tick is clamped at 100, and the heal sound plays only that one time.
        Engine.Run(2f);
        Assert.Equal(100, player.currentHealth);
        Assert.Single(zone.audioSource.played);

        // A player at 0 health counts as dead and gets no healing.
        player.currentHealth = 0;
        Engine.Run(1f);
        Assert.Equal(0, player.currentHealth);
    }

    [Fact]
    public void MusicFadesToTheNearbyTrackInsideAndBackOutside()
    {
        MusicProximity music = Add<MusicProximity>("praca");
        Box(music, 4, "Untagged", true);
        (music.audioSource, music.musicNormal, music.musicProximity) = (Add<AudioSource>(), new AudioClip("cidade"), new AudioClip("praca"));
        Transform player = Box(Add<Transform>("jogador", 10, 0, 0), 1, "Player").transform;
        Engine.Frame();
        Assert.Equal(("cidade", true, true), (music.audioSource.clip.name, music.audioSource.loop, music.audioSource.isPlaying));

        player.position = Vector3.zero;
        // Half a second into the crossfade the city track is still playing at about half volume.
        Engine.Run(0.5f);
        Assert.Equal("cidade", music.audioSource.clip.name);
        Assert.InRange(music.audioSource.volume, 0.4f, 0.6f);

        // Leaving halfway through the fade: the music comes back at its own level, not the half-faded one.
        player.position = new Vector3(10, 0, 0);
        Engine.Run(2.1f);
        Assert.Equal(("cidade", 1f), (music.audioSource.clip.name, music.audioSource.volume));

        // A full stay of 2.1 s finishes the fade, and the nearby track ends up playing at full
        // volume.
        player.position = Vector3.zero;
        Engine.Run(2.1f);
        Assert.Equal(("praca", 1f), (music.audioSource.clip.name, music.audioSource.volume));
    }
}
