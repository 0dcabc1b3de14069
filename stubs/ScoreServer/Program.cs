// Stand-in for the game's online leaderboard server (save_score.php and get_score.php): a small working
// replacement on ASP.NET's own web server that keeps the scores in memory while it runs. Its address is
// the setting --urls, e.g. `dotnet run --project stubs/ScoreServer -- --urls http://127.0.0.1:8787`.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class ScoreServer
{
    public static WebApplication Create(params string[] args)
    {
        WebApplication app = WebApplication.Create(args);
        var scores = new List<(string nome, int pontos)>();

        // Takes the form fields nome and pontos.
        app.MapPost("/save_score.php", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            if (!int.TryParse(form["pontos"], out int pontos))
                return Results.BadRequest();
            lock (scores) scores.Add((form["nome"], pontos));
            return Results.Ok();
        });

        // {"items":[{"nome":"…","pontos":"…"}]}, highest points first, pontos as text.
        app.MapGet("/get_score.php", () =>
        {
            lock (scores)
                return new { items = scores.OrderByDescending(s => s.pontos).Select(s => new { s.nome, pontos = s.pontos.ToString() }).ToArray() };
        });
        return app;
    }

    static void Main(string[] args) => Create(args).Run();
}
