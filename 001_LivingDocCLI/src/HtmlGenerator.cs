/*
 * Builds the standalone HTML report. It loads an HTML template embedded in the assembly and fills
 * its placeholders with the analytics key, the title, the work item URL template and the report
 * serialized as JSON, then writes the file to parameters.Output. Before serializing, it stores the
 * user id from a small dependency container in the report. After the file is written, it sends an
 * analytics event through the same container. Transmission errors are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using BoDi;
using LivingDoc.CLI.Analytics;
using LivingDoc.Dtos;
using LivingDoc.Dtos.Extensions;
using SpecFlow.Internal.Json;
using SpecFlow.Plus.Shared;
using SpecFlow.Plus.Shared.Services;
using SpecFlow.Plus.Shared.Services.Implementations;
using SpecFlow.Plus.Shared.Services.Analytics;
using SpecFlow.Plus.Shared.Services.Analytics.SpecFlowUserId;

namespace LivingDoc.CLI
{
    public class HtmlGenerator : IHtmlGenerator
    {
        public void CreateStandaloneHtml(Report data, Parameters parameters)
        {
            var appInsightsInstrumentationKey = new AppInsightsInstrumentationKey().Key;
            var container = CreateContainer(appInsightsInstrumentationKey);
            var specFlowUserIdStore = container.Resolve<ISpecFlowUserIdStore>();
            // The user id is set before serialization below, so it becomes part of the embedded
            // JSON data.
            data.CLIUserSpecFlowId = specFlowUserIdStore.GetUserId();

            string template;
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("LivingDoc.CLI.Standalone.html"))
            using (StreamReader reader = new StreamReader(stream))
            {
                template = reader.ReadToEnd();
            }

            var text = template.Replace("<aikey_set_by_cli>", appInsightsInstrumentationKey);
            text = text.Replace("<title_set_by_cli>", parameters.Title);

            // The work item prefix is copied onto the nodes only when both work item settings are
            // set, or both are blank. If just one is set, a warning is printed and the nodes keep
            // their prefix. The URL placeholder below is filled in either way.
            if (string.IsNullOrWhiteSpace(parameters.WorkItemPrefix) != string.IsNullOrWhiteSpace(parameters.WorkItemUrlTemplate))
            {
                Console.WriteLine("Warning: Work Item link configuration is skipped. The --work-item-prefix and --work-item-url-template parameters should be both set!");
            }
            else
            {
                foreach (var featuresNode in data.Nodes)
                {
                    featuresNode.Prefix = parameters.WorkItemPrefix;
                }
            }
            text = text.Replace("<url_set_by_cli>", parameters.WorkItemUrlTemplate);

            // The report is serialized here, after the prefix and user id have been set on it.
            // Changes made to data later would not appear in the file.
            var json = JSONWriter.ToJson(data, new JsonSerializerSettings(false, false));
            json = EncodeHtmlTags(json);
            // The quotes around the placeholder are replaced too, so the JSON object takes the
            // place of a quoted string in the template instead of being nested inside it.
            text = text.Replace("\"<data_set_by_cli>\"", json);
            string output = parameters.Output;
            // Encoding.UTF8 makes File.WriteAllText write a byte order mark, unlike the JSON
            // writer, which writes without one.
            File.WriteAllText(output, text, Encoding.UTF8);

            SendEvent(container.Resolve<IAnalyticsTransmitter>(), data.HasOutputs());

            ColoredConsole.WriteInfoLine(output + " was successfully generated.");
        }

        private IObjectContainer CreateContainer(string aiKey)
        {
            var container = CommonContainerBuilder.Create();
            container.RegisterTypeAs<EnvironmentFacade, IEnvironment>();
            container.RegisterInstanceAs(new AppInsightsConfiguration { InstrumentationKey = aiKey });
            return container;
        }

        // Encode tasgs that they are digestable by the standalone javascript based html creation
        private static string EncodeHtmlTags(string text)
        {
            return text
                .Replace("<", @"\u003C")
                .Replace(">", @"\u003e")
                .Replace("&", @"\u0026");
        }

        /// <summary>
        /// Waits synchronously for the event to be transmitted. Every exception is swallowed, so a
        /// failed transmission never fails report generation; the HTML file has already been
        /// written at this point.
        /// </summary>
        static void SendEvent(IAnalyticsTransmitter analyticsTransmitter, bool hasOutputs)
        {
            try
            {
                var analyticsEvent = new GenericEvent("LivingDoc Standalone generated",
                    new Dictionary<string, string> { { "HasOutputs", hasOutputs.ToString() } });
                analyticsTransmitter.TransmitRuntimeEvent(analyticsEvent).Wait();
            }
            catch // nosonar
            {
                // ignore
            }
        }
    }
}
