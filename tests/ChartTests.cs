/*
 * Runs the app through the Host stub on a background thread, against a temporary folder named by
 * SHAREPOINT_SITES, and checks what it writes. Each test writes the Football list as a CSV file.
 * The constructor sends standard output and standard error into two Lines queues, so the chart's
 * bar lines and the page scripts can be awaited with a time limit. Dispose stops the dispatcher
 * before the folder is deleted.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Xunit;

namespace SLSPConf.Tests
{
    // Starts the app as the launcher does, against a site folder of its own, and reads the bars that
    // the chart writes to standard output.
    public class ChartTests : IDisposable
    {
        private readonly string sites = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly Lines output = new Lines();
        private readonly Lines errors = new Lines();

        public ChartTests()
        {
            Environment.SetEnvironmentVariable("SHAREPOINT_SITES", sites);
            // ClientContext turns a site URL's host and path into this folder layout, so the list
            // file goes here.
            Directory.CreateDirectory(Path.Combine(sites, "sharepoint.example/sites/Home"));
            Console.SetOut(output);
            Console.SetError(errors);
        }

        public void Dispose()
        {
            // Ends the UI thread's dispatcher loop and disposes its timers, because
            // Deployment.Current is static and the next test's Host.Run replaces it.
            Host.Stop();
            Directory.Delete(sites, true);
        }

        private void Answer(params string[] answers)
        {
            // Writes a header row, then one row for each answer with the Title set to "someone".
            // An empty answer leaves an empty cell, which Fill reads as null; for example, ""
            // gives the row "someone,".
            File.WriteAllText(Path.Combine(sites, "sharepoint.example/sites/Home/Football.csv"), "Title,FavouriteCountry\n" + string.Join("\n", answers.Select(a => "someone," + a)));
        }

        private static void Start()
        {
            Thread ui = new Thread(delegate() { Host.Run(typeof(App).Assembly); });
            // Lets the process end even if a UI thread is still blocked in Dispatcher.Run.
            ui.IsBackground = true;
            ui.Start();
        }

        [Fact]
        public void FirstPollCountsTheAnswersAndSkipsEmptyOnes()
        {
            Answer("", "A", "B", "A");
            Start();
            Assert.True(output.Shows("A=2, B=1", 5));
        }

        [Fact]
        public void TimerUpdatesBarsInPlaceAndAppendsNewChoices()
        {
            Answer("A", "B", "A");
            Start();
            Assert.True(output.Shows("A=2, B=1", 5));
            Answer("A", "C");
            // B is still listed, now with 0. The longer wait gives the timer time to poll again.
            Assert.True(output.Shows("A=1, B=0, C=1", 8));
        }

        [Fact]
        public void MissingListLeavesNoBarsUntilItIsThere()
        {
            Start();
            // Every line starts with "", so this checks that no line at all is written within 2
            // seconds.
            Assert.False(output.Shows("", 2));
            Answer("A");
            Assert.True(output.Shows("A=1", 8));
        }

        [Fact]
        public void UnhandledErrorIsReportedToThePage()
        {
            Answer("A");
            Start();
            Assert.True(output.Shows("A=1", 5));
            Deployment.Current.Dispatcher.BeginInvoke(delegate { throw new InvalidOperationException("bad \"value\""); });
            // The expected script has the exception's double quotes turned into single quotes.
            Assert.True(errors.Shows("throw new Error(\"Unhandled Error in Silverlight Application bad 'value'", 5));
        }

        private class Lines : TextWriter
        {
            private readonly BlockingCollection<string> lines = new BlockingCollection<string>();

            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }

            /// <summary>
            /// Only whole lines passed to WriteLine(string) are kept; other writes go to
            /// TextWriter's defaults, which store nothing here.
            /// </summary>
            public override void WriteLine(string value)
            {
                lines.Add(value);
            }

            // Whether a line that starts so is written within the given seconds.
            public bool Shows(string start, int seconds)
            {
                DateTime end = DateTime.Now.AddSeconds(seconds);
                string line;
                // The remaining time is clamped at zero, so once the deadline has passed each try
                // returns at once instead of passing a negative timeout. Lines that don't match
                // are taken off the queue and dropped, so a later call only sees newer lines.
                while (lines.TryTake(out line, (int)Math.Max(0, (end - DateTime.Now).TotalMilliseconds)))
                {
                    if (line.StartsWith(start))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
