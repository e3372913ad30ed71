// Replacement for the CMGR SOAP service that SmartTenancy calls: SOAP 1.1 at /CmgrService.svc and
// the news page's RSS feed at /news.rss, with its data in CMGR_DATA_FILE. Listens where --urls says.
using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using SoapCore;

namespace CmgrServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            string baseUrl = (builder.Configuration["urls"] ?? "http://localhost:5000").Split(';')[0].TrimEnd('/');
            string file = Environment.GetEnvironmentVariable("CMGR_DATA_FILE") ?? "cmgr-data.json";
            var data = CmgrData.Load(file, baseUrl);

            builder.Services.AddSingleton(data);
            builder.Services.AddSingleton<ICmgrServiceContract, CmgrService>();
            builder.Services.AddSoapCore();
            // Workflow requests carry photos as base64 and run to several MB.
            builder.WebHost.ConfigureKestrel(o => o.Limits.MaxRequestBodySize = null);
            var app = builder.Build();

            ((IApplicationBuilder)app).UseSoapEndpoint<ICmgrServiceContract>(options =>
            {
                options.Path = "/CmgrService.svc";
                options.EncoderOptions = new[] { new SoapEncoderOptions { MessageVersion = System.ServiceModel.Channels.MessageVersion.Soap11 } };
                options.SoapSerializer = SoapSerializer.DataContractSerializer;
            });
            app.MapGet("/news.rss", () =>
            {
                XElement channel;
                lock (data)
                    channel = new XElement("channel",
                        new XElement("title", "News"), new XElement("link", baseUrl), new XElement("description", "News"),
                        data.News.OrderByDescending(n => n.PubDate).Select(n => new XElement("item",
                            new XElement("title", n.Title), new XElement("link", n.Link), new XElement("description", n.Description),
                            new XElement("pubDate", n.PubDate.ToUniversalTime().ToString("r")), new XElement("guid", n.Guid))));
                return Results.Text(new XDocument(new XElement("rss", new XAttribute("version", "2.0"), channel)).ToString(), "application/rss+xml");
            });
            app.Run();
        }
    }
}
