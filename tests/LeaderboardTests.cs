using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using TMPro;
using UnityEngine;
using Xunit;

public class LeaderboardTests : GameTest, IDisposable
{
    WebApplication server;

    /// <summary>
    /// When before is given, it is added as middleware so a test can make chosen requests fail.
    /// </summary>
    void StartServer(Func<HttpContext, RequestDelegate, Task> before = null)
    {
        server = ScoreServer.Create("--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=None");
        if (before != null)
            server.Use(before);
        server.StartAsync().Wait();
        // The value has the form "from=to": requests to the placeholder address go to the server
        // that was just started.
        Environment.SetEnvironmentVariable("WEBREQUEST_REDIRECT", "https://scores.example=" + server.Urls.First());
    }

    void StopServer()
    {
        server?.StopAsync().Wait();
        Environment.SetEnvironmentVariable("WEBREQUEST_REDIRECT", "https://scores.example=http://127.0.0.1:1");
    }

    public void Dispose() => StopServer();

    // Frames until the condition holds; web requests take real time.
    static void RunUntil(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            // The 10 s limit is in real time, not game time, because the frames wait on actual
            // HTTP traffic.
            Assert.True(watch.Elapsed.TotalSeconds < 10, "timed out");
            Engine.Frame();
        }
    }

    static OnlineLeaderboard Leaderboard()
    {
        OnlineLeaderboard board = Add<OnlineLeaderboard>("ranking");
        board.rankingText = board.gameObject.AddComponent<TextMeshProUGUI>();
        return board;
    }

    void Send(string nome, int pontos, Action onComplete = null)
    {
        OnlineScore score = Add<OnlineScore>();
        // Each send gets its own OnlineScore and runs SaveScore as a coroutine on it.
        score.StartCoroutine(score.SaveScore(nome, pontos, onComplete));
    }

    [Fact]
    public void SentScoresShowOnTheLeaderboardAndOnCompleteRunsASecondAfterSending()
    {
        StartServer();
        bool complete = false;
        Send("Ana", 30, () => complete = true);
        RunUntil(() => log.ToString().Contains("Score enviado."));
        float sent = Time.time;
        RunUntil(() => complete);
        // onComplete must run about one second of game time after "Score enviado." is logged.
        Assert.InRange(Time.time - sent, 0.99f, 1.03f);

        Send("Bia", 45);
        // Splitting the log on the message gives 3 parts once it has been logged twice.
        RunUntil(() => log.ToString().Split("Score enviado.").Length == 3);
        OnlineLeaderboard board = Leaderboard();
        RunUntil(() => board.rankingText.text != "");
        // Entries are listed highest score first, one per line, in the form "n. name - points".
        Assert.Equal("1. Bia - 45\n2. Ana - 30\n", board.rankingText.text);

        Send("Caio", 50);
        RunUntil(() => log.ToString().Split("Score enviado.").Length == 4);
        board.RefreshLeaderboard();
        RunUntil(() => board.rankingText.text.StartsWith("1. Caio - 50\n"));
        // Scores that were sent successfully leave nothing in the offline list.
        Assert.Empty(OfflineRankingManager.GetOfflineScores().scores);
    }

    [Fact]
    public void WithNoServerTheScoreIsKeptOfflineAndTheLeaderboardShowsTheCacheOrSaysThereIsNone()
    {
        StopServer();
        Send("Ana", 30);
        RunUntil(() => log.ToString().Contains("Sem internet"));
        OnlineLeaderboard board = Leaderboard();
        RunUntil(() => board.rankingText.text != "");
        // With no server and no cached ranking, the message saying there is no ranking is shown,
        // and the score is kept offline.
        Assert.Equal("Nenhum ranking disponível.", board.rankingText.text);
        Assert.Equal("Ana", OfflineRankingManager.GetOfflineScores().scores.Single().nome);

        // The cached ranking is shown when the server cannot be reached. Here the points are
        // stored as the string "45".
        OfflineRankingManager.SaveRankingCache("{\"items\":[{\"nome\":\"Bia\",\"pontos\":\"45\"}]}");
        board.RefreshLeaderboard();
        RunUntil(() => board.rankingText.text != "Nenhum ranking disponível.");
        Assert.Equal("1. Bia - 45\n", board.rankingText.text);
    }

    [Fact]
    public void ScoresKeptOfflineAreSentAtTheNextStartThenClearedAndEachSentOnce()
    {
        OfflineRankingManager.SaveOfflineScore("Ana", 30);
        OfflineRankingManager.SaveOfflineScore("Bia", 45);
        Engine.Reset();
        // The server fails the second score sent: only that one stays kept.
        int posts = 0;
        // The middleware counts POST requests and answers the second one with status 500, so only
        // the second queued score fails to send.
        StartServer(async (context, next) =>
        {
            if (context.Request.Method == "POST" && ++posts == 2)
                context.Response.StatusCode = 500;
            else
                await next(context);
        });
        Leaderboard();
        // Adding a leaderboard after the restart triggers the sync. Ana's score goes through and
        // only Bia's is kept offline.
        RunUntil(() => OfflineRankingManager.GetOfflineScores().scores.Count == 1);
        Assert.Equal("Bia", OfflineRankingManager.GetOfflineScores().scores.Single().nome);

        Engine.Reset();
        OnlineLeaderboard board = Leaderboard();
        RunUntil(() => log.ToString().Contains("Scores sincronizados."));
        Assert.Empty(OfflineRankingManager.GetOfflineScores().scores);
        board.RefreshLeaderboard();
        RunUntil(() => board.rankingText.text.Contains("2."));
        // After the next restart Bia's score is sent as well. Each name appears once, so Ana's
        // score was not sent a second time.
        Assert.Equal("1. Bia - 45\n2. Ana - 30\n", board.rankingText.text);
    }

    [Fact]
    public void OfflineScoresAndTheRankingCacheAreStillThereAfterARestart()
    {
        OfflineRankingManager.SaveOfflineScore("Ana", 30);
        OfflineRankingManager.SaveRankingCache("{\"items\":[]}");
        // The offline score and the ranking cache are both read back after this restart.
        Engine.Reset();
        OfflineScore kept = OfflineRankingManager.GetOfflineScores().scores.Single();
        Assert.Equal(("Ana", 30), (kept.nome, kept.pontos));
        Assert.Equal("{\"items\":[]}", OfflineRankingManager.GetRankingCache());
    }
}
