/*
 * Tests the boss behaviours by placing them in the simulated scene, advancing game time with
 * Engine.Run and Engine.Frame, and checking positions, scale, health, spawned objects and fired
 * events. The Boss helper sets floatAmplitude to zero so that heights can be compared exactly.
 * Prefab builds a template kept out of the scene and gives it one marker component, so
 * FindFirstObjectByType finds that type only after the boss has instantiated a copy. Each expected
 * value is either a formula evaluated at the current Time.time or a point along a path implied by
 * the timings.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class BossTests : GameTest
{
    /// <summary>
    /// With floatAmplitude at 0 the boss stays at y, so it only changes height when it dives, lays
    /// an egg or rises again.
    /// </summary>
    static BossController Boss(float y = 5f)
    {
        BossController boss = Add<BossController>("boss", 0, y, 0);
        boss.floatAmplitude = 0f;
        return boss;
    }

    static GameObject Prefab<T>(string name) where T : Component, new()
    {
        GameObject prefab = Engine.Prefab(name);
        prefab.AddComponent<T>();
        return prefab;
    }

    [Fact]
    public void ControllerPatrolsAtItsStartHeightLoopingOrHoldingTheLastWhileFloatingAndBreathing()
    {
        // Both bosses start at height 5, while the waypoints lie at y 0, so only their x and z
        // positions can guide the bosses.
        BossController looping = Add<BossController>("boss", 0, 5, 0), holding = Add<BossController>("boss", 0, 5, 0);
        looping.waypoints = holding.waypoints = new[] { At(4, 0, 0), At(4, 0, 4) };
        holding.loopWaypoints = false;

        Engine.Run(1.9f);
        Vector3 p = looping.transform.position;
        // The formulas are evaluated at Time.time after the run, so they must match the float and
        // breathing at that same moment.
        Assert.Equal(5f + Mathf.Sin(Time.time * 1.5f) * 0.3f, p.y, 3);
        Assert.Equal(1f + Mathf.Sin(Time.time * 2f) * 0.05f, looping.transform.localScale.x, 3);
        // x 3.8 after 1.9 s means a speed of about 2 units per second toward the first waypoint,
        // with the height still set by the float.
        Near(new Vector3(3.8f, p.y, 0), p, 0.05f);
        Engine.Run(3.6f);
        // After 5.5 s the looping boss has passed (4, 0, 4) and is heading back to the first
        // waypoint, while the holding boss stays at z 4.
        Assert.InRange(looping.transform.position.z, 0f, 1f);
        Assert.Equal(4f, holding.transform.position.z, 3);
    }

    [Fact]
    public void ControllerDescendsToTheGroundLaysAnEggAndRisesBack()
    {
        // The ground is on layer 8, which groundLayer matches with 1 << 8 (256). The boss must
        // come down to about y 0 and lay its egg half a unit above that.
        Box(Add<Transform>("chao", 0, -1, 0), 2).gameObject.layer = 8;
        BossController boss = Boss();
        (boss.groundLayer, boss.eggCooldown, boss.eggPrefab) = (1 << 8, 1f, Prefab<Renderer>("ovo"));
        float lowest = 5f;
        Renderer egg = null;
        // The loop advances one frame at a time so the lowest height is recorded. The 10 s limit
        // ends the loop if no egg ever appears, and the egg.transform access below then fails the
        // test.
        while (egg == null && Time.time < 10f)
        {
            Engine.Frame();
            lowest = System.Math.Min(lowest, boss.transform.position.y);
            egg = Object.FindFirstObjectByType<Renderer>();
        }
        Assert.InRange(lowest, -0.06f, 0.06f);
        Assert.InRange(egg.transform.position.y, 0.44f, 0.56f);
        // Within 2.5 s of laying the egg, the boss must be back at its start height of 5.
        Engine.Run(2.5f);
        Assert.Equal(5f, boss.transform.position.y, 3);
    }

    [Fact]
    public void EggWithNoGroundFoundBelowIsLaidAtFlightHeight()
    {
        BossController boss = Boss();
        (boss.eggCooldown, boss.eggPrefab) = (1f, Prefab<Renderer>("ovo"));
        Engine.Run(2.1f);
        // With no ground below, the egg goes 0.5 above the flight height of 5, the same offset
        // used over ground.
        Assert.Equal(5.5f, Object.FindFirstObjectByType<Renderer>().transform.position.y, 3);
    }

    [Fact]
    public void ControllerShootsAtThePlayerOnlyInRange()
    {
        // The player is 20 units away at first and gets no shot, then 10 units away, where it is
        // fired on.
        Transform player = At(0, 5, 20);
        player.gameObject.tag = "Player";
        BossController boss = Boss();
        (boss.shootCooldown, boss.projectilePrefab) = (1f, Prefab<Projectile>("tiro"));
        Engine.Run(2f);
        Assert.Null(Object.FindFirstObjectByType<Projectile>());

        player.position = new Vector3(0, 5, 10);
        Engine.Run(1.5f);
        Projectile shot = Object.FindFirstObjectByType<Projectile>();
        float z = shot.transform.position.z;
        Engine.Run(0.5f);
        // The shot moves 5 units in 0.5 s, so it flies at 10 units per second toward the player
        // along +z.
        Assert.Equal(z + 5f, shot.transform.position.z, 2);
        Near(Vector3.forward, shot.transform.forward);

        // A prefab that has a Rigidbody and no Projectile is launched by its velocity instead, at
        // the same speed of 10 toward the player.
        boss.projectilePrefab = Prefab<Rigidbody>("bala");
        Engine.Run(1.6f);
        Near(new Vector3(0, 0, 10), Object.FindFirstObjectByType<Rigidbody>().linearVelocity);
    }

    [Fact]
    public void ControllerTakesBeamHitsOnlyAndStopsEverythingWhenDead()
    {
        BossController boss = Boss();
        Box(boss, 2);
        (boss.maxHealth, boss.eggCooldown, boss.eggPrefab) = (2, 0.5f, Prefab<Renderer>("ovo"));
        boss.waypoints = new[] { At(10, 0, 0) };
        // An untagged trigger sits on the boss and must do no damage. The ChestBeam trigger starts
        // 10 units away, out of contact.
        Transform other = Box(Add<Transform>("outro", 0, 5, 0), 1, "Untagged", true).transform;
        Transform beam = Box(Add<Transform>("raio", 0, 5, 10), 1, "ChestBeam", true).transform;
        Engine.Frame();
        Assert.Equal(2, boss.currentHealth);

        for (int hit = 0; hit < 2; hit++)
        {
            // The beam is placed on the boss's current x because the boss is moving toward x 10.
            // It is then moved away, so each pass counts as a new entry.
            beam.position = new Vector3(boss.transform.position.x, 5, 0);
            Engine.Frame();
            beam.position = new Vector3(0, 5, 10);
            Engine.Frame();
        }
        Assert.Equal(0, boss.currentHealth);
        Vector3 where = boss.transform.position;
        Engine.Run(3f);
        // Once dead, the boss stops moving. No egg appears in 3 s, although the 0.5 s cooldown
        // would otherwise have laid several.
        Assert.Equal(where, boss.transform.position);
        Assert.Null(Object.FindFirstObjectByType<Renderer>());
    }

    [Fact]
    public void HealthTakesHitsOnEnterAndWhileStayingThenDies()
    {
        BossHealth boss = Add<BossHealth>("boss");
        Box(boss, 2);
        (boss.maxHealth, boss.hitParticles) = (3, Add<ParticleSystem>());
        bool died = false;
        boss.OnDeath.AddListener(() => died = true);
        // The health must still be 3 after the first frame although this ChestBeam trigger is
        // present: only the ChestBeam2 trigger below does damage.
        Box(Add<Transform>("outro"), 1, "ChestBeam", true);
        Transform beam = Box(Add<Transform>("raio", 0, 0, 10), 1, "ChestBeam2", true).transform;
        Engine.Frame();
        Assert.Equal(3, boss.GetHealth());

        beam.position = Vector3.zero;
        Engine.Frame();
        Assert.Equal(2, boss.GetHealth());
        Assert.True(boss.hitParticles.isPlaying);
        // Staying in contact hurts again, after an interval that ends between 0.2 s and 0.3 s
        // after the first hit: health is still 2 at 0.2 s and is a third of the maximum at 0.3 s.
        Engine.Run(0.2f);
        Assert.Equal(2, boss.GetHealth());
        Engine.Run(0.1f);
        Assert.Equal(1f / 3f, boss.GetHealthPercent(), 3);
        Engine.Run(0.3f);
        // The third hit raises OnDeath and destroys the boss.
        Assert.True(died);
        Assert.Null(Object.FindFirstObjectByType<BossHealth>());
    }

    [Fact]
    public void IdleBossHoversAndBreathesAroundItsStart()
    {
        BossIdle boss = Add<BossIdle>("boss", 1, 2, 3);
        Engine.Run(1f);
        Near(new Vector3(1, 2 + Mathf.Sin(Time.time) * 0.5f, 3), boss.transform.position, 0.001f);
        Assert.Equal(1f + Mathf.Sin(Time.time * 2f) * 0.05f, boss.transform.localScale.y, 3);
    }

    [Fact]
    public void PatrolWalksToEachWaypointWaitsThenLoopsOrStopsAndCanBePaused()
    {
        BossPatrol looping = Add<BossPatrol>("boss"), stopping = Add<BossPatrol>("boss");
        looping.waypoints = stopping.waypoints = new[] { At(3, 0, 0), At(3, 0, 3) };
        stopping.loop = false;

        // At 1.1 s the stopping patrol has reached the first waypoint, facing +x. It is still
        // waiting there at 1.9 s, reaches the second waypoint by 4.2 s and is disabled by 4.7 s.
        // At that point the looping patrol is already heading back (z under 3).
        Engine.Run(1.1f);
        Near(new Vector3(3, 0, 0), stopping.transform.position);
        Assert.True(stopping.transform.forward.x > 0.5f);
        Engine.Run(0.8f);
        Near(new Vector3(3, 0, 0), stopping.transform.position);
        Engine.Run(2.3f);
        Near(new Vector3(3, 0, 3), stopping.transform.position);
        Engine.Run(0.5f);
        Assert.False(stopping.enabled);
        Assert.True(looping.transform.position.z < 3f);

        looping.PausePatrol();
        Vector3 paused = looping.transform.position;
        Engine.Run(0.5f);
        Assert.Equal(paused, looping.transform.position);
        looping.ResumePatrol();
        Engine.Run(0.1f);
        Assert.NotEqual(paused, looping.transform.position);
    }

    [Fact]
    public void SkillsFireOnTheirTimersUnlessDisabled()
    {
        BossSkillManager skills = Add<BossSkillManager>();
        int first = 0, second = 0;
        // "primeira" runs at start and every 1 s. "segunda" runs every 0.5 s but is disabled
        // before the first frame, so after 1.01 s the counts are (2, 0).
        skills.habilidades = new[] { Skill("primeira", 1f, true, () => first++), Skill("segunda", 0.5f, false, () => second++) };
        skills.DesativarSkill("segunda");
        Engine.Frame();
        Assert.Equal(1, first);
        Engine.Run(1.01f);
        Assert.Equal((2, 0), (first, second));

        skills.AtivarSkill("segunda");
        // Resetting the cooldown delays "primeira": within 0.9 s only "segunda" fires, at 0.5 s.
        // "primeira" fires again once 1 s has passed, which the 0.15 s step covers.
        skills.ReiniciarCooldown("primeira");
        Engine.Run(0.9f);
        Assert.Equal((2, 1), (first, second));
        Engine.Run(0.15f);
        Assert.Equal(3, first);
    }

    /// <summary>
    /// Wraps one callback in a fresh UnityEvent so the test can count how often each skill fires.
    /// </summary>
    static BossSkillManager.BossSkill Skill(string nome, float intervalo, bool executarNoInicio, UnityAction call)
    {
        var skill = new BossSkillManager.BossSkill { nome = nome, intervalo = intervalo, executarNoInicio = executarNoInicio, habilidade = new UnityEvent() };
        skill.habilidade.AddListener(call);
        return skill;
    }
}
