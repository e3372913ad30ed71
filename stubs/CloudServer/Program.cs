// Replacement for WELVEBEX's cloud REST API, answering the paths WELVEBEX.Services.HttpService calls.
// POST token is a plain sign-in stand-in: the OAuth2 password grant (user name, access code) for the users of
// the data file, and the refresh_token grant; tokens expire after TokenLifetimeSeconds.
// Start: dotnet run --project stubs/CloudServer --urls http://127.0.0.1:5080 (data: CLOUD_DATA_FILE).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace CloudServer
{
    public static class Server
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// The server, not yet started. CLOUD_DATA_FILE comes from the environment or an argument
        /// (--CLOUD_DATA_FILE=path); default: cloud-data.json in the working folder.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            string file = app.Configuration["CLOUD_DATA_FILE"] ?? "cloud-data.json";
            string pictures = file + ".pictures";
            var data = CloudData.Load(file);

            // Runs f on the data under a lock and saves the file afterwards.
            IResult Change(Func<IResult> f)
            {
                lock (data)
                {
                    var result = f();
                    data.Save(file);
                    return result;
                }
            }

            // The signed-in user of a request whose bearer token is known and not expired; else null.
            CloudUser Caller(HttpRequest request)
            {
                string auth = request.Headers.Authorization.ToString();
                lock (data)
                {
                    var token = data.Tokens.FirstOrDefault(t => "Bearer " + t.AccessToken == auth && t.Expires > DateTime.UtcNow);
                    return token == null ? null : data.Users.FirstOrDefault(u => u.Id == token.UserId);
                }
            }

            IResult Issue(CloudUser user)
            {
                var token = new CloudToken { AccessToken = Guid.NewGuid().ToString("N"), RefreshToken = Guid.NewGuid().ToString("N"), UserId = user.Id, Expires = DateTime.UtcNow.AddSeconds(data.TokenLifetimeSeconds) };
                data.Tokens.Add(token);
                return Results.Json(new Dictionary<string, object> { { "access_token", token.AccessToken }, { "token_type", "bearer" }, { "expires_in", data.TokenLifetimeSeconds }, { "refresh_token", token.RefreshToken } });
            }

            IResult OAuthError(string error, string description)
            {
                return Results.Json(new Dictionary<string, string> { { "error", error }, { "error_description", description } }, statusCode: 400);
            }

            List<CloudJob> JobsOf(CloudUser user)
            {
                lock (data)
                    return data.Jobs.Where(j => j.CompanyId == user.CompanyId).ToList();
            }

            app.MapGet("/api/Diagnostic", () => Results.Ok(new { Status = "OK", Time = DateTime.UtcNow }));

            app.MapPost("/token", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                return Change(() =>
                {
                    switch ((string)form["grant_type"])
                    {
                        case "password":
                            var user = data.Users.FirstOrDefault(u => string.Equals(u.Name, form["username"], StringComparison.OrdinalIgnoreCase) && u.AccessCode == form["password"]);
                            return user == null ? OAuthError("invalid_grant", "The user name or access code is incorrect.") : Issue(user);
                        case "refresh_token":
                            var old = data.Tokens.FirstOrDefault(t => t.RefreshToken == form["refresh_token"]);
                            if (old == null)
                                return OAuthError("invalid_grant", "The refresh token is invalid.");
                            data.Tokens.Remove(old);
                            return Issue(data.Users.First(u => u.Id == old.UserId));
                        default:
                            return OAuthError("unsupported_grant_type", "Use password or refresh_token.");
                    }
                });
            });

            app.MapGet("/api/User", (HttpRequest request) =>
            {
                var user = Caller(request);
                return user == null ? Results.Unauthorized() : Results.Ok(new { user.Id, user.Name, user.Email, user.Role, user.CompanyId });
            });

            app.MapGet("/api/Jobs", (HttpRequest request) =>
            {
                var user = Caller(request);
                return user == null ? Results.Unauthorized() : Results.Ok(JobsOf(user));
            });

            // A measurement is matched on ToolId and Installed within its job: the sent fields replace the
            // kept ones, sent inspections are added with their author and time.
            app.MapPost("/api/WorkSet", (HttpRequest request, JsonObject set) =>
            {
                var user = Caller(request);
                if (user == null)
                    return Results.Unauthorized();
                string jobId = (string)set["JobId"];
                if (!JobsOf(user).Any(j => j.Id == jobId))
                    return Results.NotFound();
                return Change(() =>
                {
                    if (!data.Measurements.TryGetValue(jobId, out var kept))
                        data.Measurements[jobId] = kept = new List<JsonObject>();
                    foreach (JsonObject sent in set["Measurements"]?.AsArray() ?? new JsonArray())
                    {
                        var m = kept.FirstOrDefault(k => (string)k["ToolId"] == (string)sent["ToolId"] && (string)k["Installed"] == (string)sent["Installed"]);
                        if (m == null)
                        {
                            kept.Add(m = new JsonObject { ["Inspections"] = new JsonArray(), ["CreatedBy"] = new JsonObject { ["Id"] = user.Id, ["Name"] = user.Name } });
                        }
                        foreach (var field in sent.Where(f => f.Value != null && f.Key != "Inspections").ToList())
                            m[field.Key] = field.Value.DeepClone();
                        foreach (var inspection in sent["Inspections"]?.AsArray() ?? new JsonArray())
                            m["Inspections"].AsArray().Add(new JsonObject { ["UserId"] = user.Id, ["UserName"] = user.Name, ["Created"] = DateTime.UtcNow.ToString("o"), ["Id"] = Guid.NewGuid().ToString(), ["Comment"] = inspection["Comment"]?.DeepClone(), ["IsApproved"] = inspection["IsApproved"]?.DeepClone() });
                        m["UpdatedBy"] = new JsonObject { ["Id"] = user.Id, ["Name"] = user.Name };
                    }
                    return Results.Ok();
                });
            });

            // Multipart form: the picture file(s) and the crimp's identity fields, all kept.
            app.MapPost("/api/Picture", async (HttpRequest request) =>
            {
                var user = Caller(request);
                if (user == null)
                    return Results.Unauthorized();
                var form = await request.ReadFormAsync();
                if (form.Files.Count == 0)
                    return Results.BadRequest();
                Directory.CreateDirectory(pictures);
                var kept = new List<CloudPicture>();
                foreach (var picture in form.Files)
                {
                    var p = new CloudPicture { Id = Guid.NewGuid().ToString(), UserId = user.Id, FileName = picture.FileName, Fields = form.ToDictionary(f => f.Key, f => (string)f.Value) };
                    p.StoredAs = p.Id + Path.GetExtension(picture.FileName);
                    using (var stream = File.Create(Path.Combine(pictures, p.StoredAs)))
                        await picture.CopyToAsync(stream);
                    kept.Add(p);
                }
                return Change(() =>
                {
                    data.Pictures.AddRange(kept);
                    return Results.Ok(kept.Select(p => p.Id));
                });
            });

            // The jobs of the caller's company (or the one asked for) with what was uploaded for them.
            app.MapGet("/api/Measurements", (HttpRequest request, string jobId = null) =>
            {
                var user = Caller(request);
                if (user == null)
                    return Results.Unauthorized();
                lock (data)
                {
                    return Results.Ok(JobsOf(user).Where(j => jobId == null || j.Id == jobId).Select(j => new
                    {
                        Job = new { j.Site, j.Id, j.Name, j.IsCompleted },
                        Measurements = data.Measurements.TryGetValue(j.Id, out var kept) ? kept.Select(m => m.DeepClone()).ToList() : new List<JsonNode>()
                    }).ToList());
                }
            });

            return app;
        }
    }
}
