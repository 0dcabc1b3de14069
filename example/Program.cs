// The host's part, as Unity would do it: builds the game's three scenes in code with the scripts wired as
// the scenes would wire them, loads the first and runs frames, with a short list of the player's input.
// It prints what the game shows; the stand-in prints logs, sounds, effects and scene loads.
// Usage: dotnet run --project example -- [player's name] [seconds of game time]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Layer index given to the ground's collider. The boss gets the matching bit mask 1 &lt;&lt; 8
    /// = 256, so the two values must change together.
    /// </summary>
    const int GroundLayer = 8;
    /// <summary>
    /// Named getters for what the player would see. Show polls them, and each scene load empties
    /// the list, so no getter outlives the objects it reads.
    /// </summary>
    static readonly List<(string name, Func<string> line)> screen = new List<(string, Func<string>)>();
    /// <summary>
    /// Holds the last text printed for each name. It is never cleared, so a name that comes back in
    /// a later scene with unchanged text is not printed again.
    /// </summary>
    static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
    /// <summary>
    /// Actions scheduled by game time in seconds. The list is cleared on each scene load, so
    /// actions still pending when the city is left never run.
    /// </summary>
    static readonly List<(float at, Action act)> input = new List<(float, Action)>();
    static string playerName;
    /// <summary>
    /// Static so the score screen can still read the city's points after the city's objects are
    /// removed.
    /// </summary>
    static ScoreManager score;
    /// <summary>
    /// Null outside the city, which turns off the walking step in the main loop.
    /// </summary>
    static Transform player;
    static Vector3 walkTo;

    static void Main(string[] args)
    {
        playerName = args.Length > 0 ? args[0] : "Jogador";
        // Parsed with the invariant culture, so "30.5" means 30.5 seconds in any locale. A value
        // that is not a number throws before the game starts.
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 45f;
        Scene("Carregamento", Loading);
        Scene("Cidade_Desktop", City);
        Scene("TelaPontos", ScoreScreen);
        // This only marks the scene as pending. It is built at the end of the first Engine.Frame,
        // so that first frame runs with no objects.
        SceneManager.LoadScene("Carregamento");

        float nextShow = 0f;
        while (!Engine.quit && Time.time < seconds)
        {
            // FindAll copies the due entries first, so removing them from input inside the loop is
            // allowed. Each entry is removed before it runs, so it runs once.
            input.FindAll(i => Time.time >= i.at).ForEach(i => { input.Remove(i); i.act(); });
            if (player != null && player.position != walkTo)
            {
                // At 4 units per second and 0.02 s a frame, the player moves 0.08 units per frame,
                // so the 8 units from the start to the healing zone take 2 s, or 100 frames.
                player.position = Vector3.MoveTowards(player.position, walkTo, 4f * Time.deltaTime);
                // This is true in about one frame per half second, just after game time passes a
                // multiple of 0.5, which gives about two footsteps a second while walking.
                if (Time.time % 0.5f < Time.deltaTime) player.GetComponent<Footsteps>().PlayFootstep();
            }
            // Runs after the input and the move, so the scripts' Update sees the new position and
            // the key presses that Press queued for this frame.
            Engine.Frame();
            // Prints at most once per game second, plus once on the last frame so the final state
            // is shown.
            if (Time.time >= nextShow || Time.time >= seconds)
            {
                nextShow = Time.time + 1f;
                Show();
            }
            Thread.Sleep(1); // web requests take real time
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each load first drops the previous scene's screen lines, pending input and player, then runs
    /// the builder.
    /// </summary>
    static void Scene(string name, Action build) => Engine.AddScene(name, () =>
    {
        screen.Clear();
        input.Clear();
        player = null;
        build();
    });

    // Each text, bar and menu the game shows, when it changed.
    static void Show()
    {
        // A line prints only if it is not empty and differs from the last text printed under its
        // name. The assignment inside the print records that text.
        foreach ((string name, Func<string> line) in screen)
            if (line() != "" && (!shown.TryGetValue(name, out string last) || last != line()))
                Console.WriteLine("[tela] " + (shown[name] = line()));
    }

    static GameObject Obj(string name, float x, float y, float z, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Adds a cube collider whose edge is size and returns the object, so calls chain as in
    /// Box(Obj(...), 2).
    /// </summary>
    static GameObject Box(GameObject go, float size, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = Vector3.one * size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// The text is registered under its object's name and shows whatever the scripts write into it.
    /// </summary>
    static TextMeshProUGUI Text(string name)
    {
        TextMeshProUGUI text = new GameObject(name).AddComponent<TextMeshProUGUI>();
        screen.Add((name, () => text.text));
        return text;
    }

    static ParticleSystem Effect(string name, float duration = 1f)
    {
        ParticleSystem fx = new GameObject(name).AddComponent<ParticleSystem>();
        // The module is a struct returned by a property, so it must be copied to a local before a
        // property is set, because C# rejects fx.main.duration = … directly. Its setter still
        // writes through to fx.
        ParticleSystem.MainModule main = fx.main;
        main.duration = duration;
        return fx;
    }

    static AudioSource Audio(GameObject go) => go.AddComponent<AudioSource>();
    static AudioClip Clip(string name) => new AudioClip(name);

    static void Loading()
    {
        LoadingScene loading = Obj("Carregamento", 0, 0, 0).AddComponent<LoadingScene>();
        loading.progressBar = new GameObject("Barra").AddComponent<Slider>();
        loading.percentText = Text("Porcentagem");
        loading.loadingTime = 2f;
    }

    static void City()
    {
        // The camera sits eight up and twelve back, looking forward and down. The MainCamera tag
        // is what Camera.main searches for.
        Obj("Main Camera", 0, 8, -12, "MainCamera").AddComponent<Camera>().transform.forward = new Vector3(0, -0.5f, 1);
        // A 100-unit cube centred at y -50 has its top face at y 0, under the player and the
        // targets at y 1.
        Box(Obj("Chao", 0, -50, 10), 100).layer = GroundLayer;

        GameObject body = Box(Obj("Player", 0, 1, 0, "Player"), 1.5f);
        player = body.transform;
        // Starting the target at the player's own position keeps the player still until the first
        // move in the schedule.
        walkTo = player.position;
        GameObject chest = Obj("Peito", 0, 1.4f, 0.5f);
        // Parenting keeps the chest point 0.4 above and 0.5 ahead of the player as it moves.
        chest.transform.parent = player;
        GameObject beamPrefab = Box(Engine.Prefab("ChestBeam"), 1, true);
        beamPrefab.tag = "ChestBeam";
        beamPrefab.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        ChestBeamPro beam = body.AddComponent<ChestBeamPro>();
        (beam.chestPoint, beam.beamPrefab, beam.audioSource, beam.beamSound) = (chest.transform, beamPrefab, Audio(body), Clip("raio"));
        // The footsteps share the beam's audio source instead of adding another.
        Footsteps steps = body.AddComponent<Footsteps>();
        (steps.audioSource, steps.footstepSounds) = (beam.audioSource, new[] { Clip("passo1"), Clip("passo2") });
        // Sixty out of the default maximum of 100, so the bar starts at 0.6 and healing has room
        // to show.
        PlayerHealth health = body.AddComponent<PlayerHealth>();
        (health.currentHealth, health.healthBar) = (60, new GameObject("BarraDeVida").AddComponent<Slider>());
        screen.Add(("Vida", () => $"Vida: {health.healthBar.value:P0}"));

        Target("Alvo1", 0, 1, 12);
        Target("Alvo2", 6, 1, 12);

        score = Obj("Pontuacao", 0, 0, 0).AddComponent<ScoreManager>();
        score.scoreText = Text("Pontos");
        GameTimer timer = Obj("Cronometro", 0, 0, 0).AddComponent<GameTimer>();
        (timer.timerText, timer.startMinutes, timer.startAudioDelay, timer.audioSource) = (Text("Tempo"), 0.5f, 1f, Audio(timer.gameObject));
        (timer.startAudio, timer.halfTimeAudio, timer.last10SecondsAudio, timer.FinalSucessAudio) = (Clip("valendo"), Clip("metade"), Clip("ultimos_segundos"), Clip("fim"));
        Obj("FPS", 0, 0, 0).AddComponent<FPSCounter>().fpsText = Text("FPS");

        // A trigger cube of edge 4 centred at x -8 spans x -10 to -6, and the schedule sends the
        // player to its centre.
        GameObject zone = Box(Obj("ZonaDeCura", -8, 1, 0), 4, true);
        HealthRegeneration heal = zone.AddComponent<HealthRegeneration>();
        (heal.healPerSecond, heal.healingEffect, heal.audioSource, heal.healSound) = (10f, Effect("Cura"), Audio(zone), Clip("cura"));
        GameObject square = Box(Obj("Praca", 8, 1, 0), 4, true);
        MusicProximity music = square.AddComponent<MusicProximity>();
        (music.audioSource, music.musicNormal, music.musicProximity) = (Audio(square), Clip("musica_cidade"), Clip("musica_praca"));

        BossController boss = Box(Obj("Boss", 0, 6, 8), 2).AddComponent<BossController>();
        boss.waypoints = new[] { Obj("Ponto1", -4, 0, 8).transform, Obj("Ponto2", 4, 0, 10).transform };
        boss.groundLayer = 1 << GroundLayer;
        boss.eggPrefab = Box(Engine.Prefab("Ovo"), 0.5f);
        boss.projectilePrefab = Engine.Prefab("Projetil");
        // The component goes on the prefab, so each copy made from it carries a Projectile.
        boss.projectilePrefab.AddComponent<Projectile>();

        GameObject guard = Box(Obj("Guardiao", -10, 1, 20), 2);
        BossHealth guardHealth = guard.AddComponent<BossHealth>();
        guardHealth.hitParticles = Effect("Faiscas");
        BossPatrol patrol = guard.AddComponent<BossPatrol>();
        patrol.waypoints = new[] { Obj("Ronda1", -10, 1, 20).transform, Obj("Ronda2", -10, 1, 26).transform };
        BossSkillManager skills = guard.AddComponent<BossSkillManager>();
        // Each skill gets a name, an interval in seconds and one listener. One pauses the guard's
        // patrol and the other resumes it.
        skills.habilidades = new[] { Skill("Descansar", 7f, patrol.PausePatrol), Skill("Patrulhar", 10f, patrol.ResumePatrol) };
        Obj("BossParado", 12, 3, 20).AddComponent<BossIdle>();

        GameObject menu = Obj("MenuPausa", 0, 0, 0);
        menu.SetActive(false);
        screen.Add(("MenuPausa", () => "Menu de pausa " + (menu.activeSelf ? "aberto" : "fechado")));
        GameObject buttons = Obj("Botoes", 0, 0, 0);
        DestroyObjectButton pause = buttons.AddComponent<DestroyObjectButton>();
        pause.objetoParaOcultar = menu;
        OpenLinks links = buttons.AddComponent<OpenLinks>();
        buttons.AddComponent<SceneLoader>();

        // The player's input, in seconds from the city's start.
        float t = Time.time;
        // The flat direction from the player, back at (0, 1, 0), to Alvo2 at (6, 1, 12). It
        // becomes the player's forward at 19 s.
        Vector3 alvo2 = new Vector3(6, 0, 12);
        // Times count from t, the game time when the city was built. At 4 units per second, the
        // trips of 8, 16 and 8 units that start at 3, 9 and 16 s arrive at 5, 13 and 18 s, before
        // the turn at 19 s.
        input.AddRange(new (float, Action)[]
        {
            (t + 1f, () => Engine.Press(KeyCode.R)), (t + 1.5f, () => Engine.Press(KeyCode.R)), (t + 2f, () => Engine.Press(KeyCode.R)),
            (t + 3f, () => walkTo = new Vector3(-8, 1, 0)),
            (t + 9f, () => walkTo = new Vector3(8, 1, 0)),
            (t + 16f, () => walkTo = new Vector3(0, 1, 0)),
            (t + 19f, () => player.forward = alvo2),
            (t + 19.5f, () => Engine.Press(KeyCode.R)), (t + 20f, () => Engine.Press(KeyCode.R)), (t + 20.5f, () => Engine.Press(KeyCode.R)),
            (t + 22f, () => Engine.Press(KeyCode.Escape)),
            (t + 23f, links.OpenInstagram),
            (t + 24f, pause.OcultarObjeto),
        });
    }

    static BossSkillManager.BossSkill Skill(string nome, float intervalo, UnityEngine.Events.UnityAction call)
    {
        // Wraps the call in the UnityEvent a BossSkill holds, with the call as its only listener.
        BossSkillManager.BossSkill skill = new BossSkillManager.BossSkill { nome = nome, intervalo = intervalo, habilidade = new UnityEngine.Events.UnityEvent() };
        skill.habilidade.AddListener(call);
        return skill;
    }

    static void Target(string name, float x, float y, float z)
    {
        GameObject go = Box(Obj(name, x, y, z), 2);
        go.AddComponent<Renderer>().material = new Material("tijolo");
        DamageableMaterial target = go.AddComponent<DamageableMaterial>();
        target.flashMaterial = new Material("branco");
        // The bar object floats 3 units above its target.
        target.healthBar = Obj(name + "_Barra", x, y + 3, z);
        target.healthBar.AddComponent<HealthBarBillboard>();
        target.healthFill = new GameObject(name + "_Preenchimento").AddComponent<RectTransform>();
        // The fill starts 2 wide, and the screen line divides its width by 2, so a width of 1
        // shows as 50%.
        target.healthFill.sizeDelta = new Vector2(2f, 0.2f);
        (target.loopFX, target.completeFX) = (Effect(name + "_Brilho"), Effect(name + "_Explosao"));
        (target.audioSource, target.hitSound, target.completeSound) = (Audio(go), Clip("impacto"), Clip("quebrou"));
        screen.Add((name, () => name + (target.healthBar.activeSelf ? $": barra {target.healthFill.sizeDelta.x / 2f:P0}" : ": sem barra")));
    }

    static void ScoreScreen()
    {
        OnlineLeaderboard board = Obj("Ranking", 0, 0, 0).AddComponent<OnlineLeaderboard>();
        board.rankingText = Text("Ranking");
        OnlineScore online = Obj("Envio", 0, 0, 0).AddComponent<OnlineScore>();
        // The points come from the city's ScoreManager kept in the static field and are printed
        // before any network call.
        Console.WriteLine($"[tela] Pontuação de {playerName}: {score.points}");
        // The coroutine runs on the Envio object and receives the player's name, the points and
        // board.RefreshLeaderboard.
        online.StartCoroutine(online.SaveScore(playerName, score.points, board.RefreshLeaderboard));
    }
}
