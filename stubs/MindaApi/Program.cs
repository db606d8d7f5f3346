// Stand-in for the MINDA web API and its OAuth2 sign-in (not the real service): serves the users,
// herds and animals of data.json on loopback, checks the bearer tokens it issued, and keeps and
// prints the events the app uploads.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MindaApi
{
	public class Program
	{
		public static void Main(string[] args)
		{
			Console.WriteLine("MINDA web API stand-in (not the real service)");
			Build(args).Run();
		}

		/// <summary>
		/// Builds and starts the stand-in on the given URL, e.g. http://127.0.0.1:5080; the received
		/// events are in the app's MindaData service.
		/// </summary>
		public static WebApplication Start(string url)
		{
			var app = Build(new[] { "--urls", url });
			app.Start();
			return app;
		}

		private static WebApplication Build(string[] args)
		{
			var builder = WebApplication.CreateBuilder(args);
			var data = MindaData.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
			builder.Services.AddSingleton(data);
			builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
			var app = builder.Build();

			app.MapPost("/token", async (HttpRequest request) =>
			{
				// The password grant, or the refresh_token grant.
				var form = await request.ReadFormAsync();
				string refreshToken = form["refresh_token"];
				var user = (string)form["grant_type"] == "password"
					? data.Users.FirstOrDefault(x => x.Username == form["username"] && x.Password == form["password"])
					: data.UserOfRefreshToken(refreshToken);
				return user == null ? Json(new { error = "invalid_grant" }, 400) : Json(data.IssueToken(user, refreshToken));
			});

			// Every other call needs a bearer token this stand-in issued and that has not expired.
			var services = app.MapGroup("/Services").AddEndpointFilter(async (context, next) =>
			{
				var header = (string)context.HttpContext.Request.Headers.Authorization;
				var user = header != null && header.StartsWith("Bearer ") ? data.UserOfAccessToken(header.Substring(7)) : null;
				if (user == null)
				{
					return Results.Unauthorized();
				}
				context.HttpContext.Items[typeof(User)] = user;
				return await next(context);
			});

			services.MapGet("/ITOperations.Mobile/v0/herds", (HttpContext context) =>
				Json(data.Herds.Where(x => UserOf(context).Herds.Contains(x.AnimalGroupBPNumber))
					.Select(x => new { x.AnimalGroupBPNumber, x.Name, x.CustomerName })));

			services.MapGet("/ITOperations.Mobile/v0/matinganimals/{bp}", (HttpContext context, string bp) =>
			{
				var herd = data.HerdOf(UserOf(context), bp);
				if (herd == null)
				{
					return Results.NotFound();
				}
				return Json(new { Animals = herd.Animals?.Select(x => x.ToDTO()) });
			});

			services.MapGet("/ITOperations.EventProcessing/v0/pendingevents/{bp}", (HttpContext context, string bp) =>
			{
				if (data.HerdOf(UserOf(context), bp) == null)
				{
					return Results.NotFound();
				}
				var summaries = data.Events.Where(x => x.AnimalGroupBPNumber == bp).GroupBy(x => x.EventType)
					.Select(x => new { Count = x.Count(), EventType = x.Key }).ToList();
				return summaries.Count == 0 ? Results.NoContent() : Json(new { EventSummaries = summaries });
			});

			services.MapPut("/ITOperations.Mating/v0/event/{kind}/{id}", async (HttpContext context, string kind, string id) =>
			{
				var eventType = kind switch
				{
					"heat" => "ITOperations.Mating.HeatEvent",
					"diymating" => "ITOperations.Mating.DiyMatingEvent",
					"naturalmating" => "ITOperations.Mating.NaturalMatingEvent",
					_ => null
				};
				var body = JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
				// The heat and DIY DTOs write AnimalGroupBpNumber, the natural mating one AnimalGroupBPNumber.
				var bp = (string)body.GetValue("AnimalGroupBPNumber", StringComparison.OrdinalIgnoreCase);
				if (eventType == null || data.HerdOf(UserOf(context), bp) == null)
				{
					return Results.NotFound();
				}
				data.Receive(new ReceivedEvent { EventId = id, EventType = eventType, AnimalGroupBPNumber = bp, Body = body });
				Console.WriteLine("received {0} {1}", kind, body.ToString(Formatting.None));
				return Results.NoContent();
			});

			return app;
		}

		private static User UserOf(HttpContext context)
		{
			return (User)context.Items[typeof(User)];
		}

		/// <summary>
		/// Written with Newtonsoft.Json, as the app reads it.
		/// </summary>
		private static IResult Json(object value, int statusCode = 200)
		{
			return Results.Content(JsonConvert.SerializeObject(value), "application/json", null, statusCode);
		}
	}
}
