/*
 * Runs MainForm end to end. Each test writes its settings into a fresh temporary working directory
 * and runs the form's message loop on a separate STA thread. It then talks to the form as a POS
 * over loopback TCP, sending semicolon-separated commands and reading until the app closes the
 * connection. Window state is read and buttons are pressed through form.Invoke, and the private
 * closing handler and tray menu are reached by reflection. Each test relies on the BAXI control
 * answering about two seconds after a request, which WaitFor and the 30-second Timeout allow for.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace BBSApp.Tests
{
    // Each test starts NetsApp as Program does, with a NetsApp.ini in a working directory of its own,
    // and acts as the POS on its port and as a person at the window and the tray menu.
    public class NetsAppTests : IDisposable
    {
        /// <summary>
        /// Milliseconds used for the activation wait, the thread join, the socket receive timeout
        /// and WaitFor; it is far longer than the 2000 ms the control takes to finish a request.
        /// </summary>
        const int Timeout = 30000;
        /// <summary>
        /// Random name, so each test instance gets its own folder for NetsApp.ini and the Logg
        /// folder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Chosen once per test instance, before the app starts, and written into NetsApp.ini by
        /// Start.
        /// </summary>
        readonly int port = FreePort();
        MainForm form;
        Thread ui;

        public NetsAppTests()
        {
            Directory.CreateDirectory(dir);
            // The working directory is process-wide, and this call lets the app find "NetsApp.ini"
            // through the relative path that Start writes.
            Directory.SetCurrentDirectory(dir);
        }

        string LogPath { get { return Path.Combine(dir, "Logg"); } }
        /// <summary>
        /// The quoted parts of the format are literal, so the name is NetsApp_ followed by the
        /// current four-digit year, an underscore, the two-digit month and .log.
        /// </summary>
        string LogFile { get { return Path.Combine(LogPath, DateTime.Now.ToString("'NetsApp_'yyyy'_'MM'.log'")); } }
        string Memo { get { return Ui(() => Find("memo").Text); } }
        bool Shown { get { return Ui(() => form.Visible); } }

        void Start()
        {
            // COMMPATH is set to the test folder, so the app's log goes to dir\Logg, which LogPath
            // and LogFile point at.
            File.WriteAllText("NetsApp.ini", "TCPIPPORT=" + port + "\r\nCOMMPATH=" + dir + "\r\n");
            StartApp();
        }

        void StartApp()
        {
            // The test waits for Activated so the form has a handle and a running loop before any
            // Invoke is made on it.
            ManualResetEvent activated = new ManualResetEvent(false);
            ui = new Thread(() =>
            {
                // The form is created on the UI thread so its handle and controls belong to that
                // thread.
                form = new MainForm();
                form.Activated += delegate { activated.Set(); };
                Application.Run(form);
            });
            // Windows Forms expects the thread that runs its message loop to be single-threaded
            // apartment.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // On its first activation it hides to the tray icon
            Assert.True(activated.WaitOne(Timeout));
            Assert.False(Shown);
        }

        public void Dispose()
        {
            // form is null when the test already called Exit, so the form is never closed twice.
            if (form != null)
            {
                Exit();
            }
        }

        // Closes as at a Windows shutdown, which asks no question
        void Exit()
        {
            // The private FormClosing handler is called directly with CloseReason.WindowsShutDown,
            // and Dispose then ends the form, so Application.Run returns and the UI thread can
            // finish.
            form.Invoke((MethodInvoker)delegate
            {
                typeof(MainForm).GetMethod("MainForm_FormClosing", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { form, new FormClosingEventArgs(CloseReason.WindowsShutDown, false) });
                form.Dispose();
            });
            // Join returns false if the message loop did not end within Timeout.
            Assert.True(ui.Join(Timeout));
            form = null;
        }

        static int FreePort()
        {
            Random random = new Random();
            while (true)
            {
                // Next excludes its upper bound, so candidates run from 20000 to 31999; a port
                // that is in use throws SocketException on Start, and the loop tries another.
                int candidate = random.Next(20000, 32000);
                TcpListener probe = new TcpListener(IPAddress.Any, candidate);
                try
                {
                    probe.Start();
                    probe.Stop();
                    return candidate;
                }
                catch (SocketException) { }
            }
        }

        /// <summary>
        /// The condition is checked first, so a true condition returns at once; otherwise it is
        /// polled every 50 ms until Timeout passes.
        /// </summary>
        static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddMilliseconds(Timeout);
            while (!condition())
            {
                // Fails the test with "timed out" rather than looping for ever.
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(50);
            }
        }

        // The window is used on its own thread, as a person uses it
        T Ui<T>(Func<T> read)
        {
            // Invoke blocks until the delegate has run on the form's thread and returns its result
            // as object, so it is cast back to T.
            return (T)form.Invoke(read);
        }

        Control Find(string name)
        {
            // The search includes nested containers, and Single throws when the name is missing or
            // used twice.
            return form.Controls.Find(name, true).Single();
        }

        void Press(string button)
        {
            // The lambda returns true only so that it fits Ui's Func<T>.
            Ui(() => { ((Button)Find(button)).PerformClick(); return true; });
        }

        ToolStripItem MenuItem(string name)
        {
            // Meny is a private field of MainForm, and Items[name] looks up the item by its Name.
            ContextMenuStrip menu = (ContextMenuStrip)typeof(MainForm).GetField("Meny", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            return menu.Items[name];
        }

        /// <summary>
        /// Returns the open connection without reading, so a test can act on the window while the
        /// app is still working on the request.
        /// </summary>
        TcpClient Send(string command, int toPort = 0)
        {
            TcpClient pos = new TcpClient();
            pos.Connect(IPAddress.Loopback, toPort == 0 ? port : toPort);
            // A read now fails after Timeout instead of hanging when the app never answers.
            pos.ReceiveTimeout = Timeout;
            byte[] bytes = Encoding.ASCII.GetBytes(command);
            pos.GetStream().Write(bytes, 0, bytes.Length);
            return pos;
        }

        static string Answer(TcpClient pos)
        {
            // Answers carry Norwegian letters such as ø, so they are decoded as UTF-8, while
            // commands are sent as ASCII.
            using (pos)
            using (StreamReader reader = new StreamReader(pos.GetStream(), Encoding.UTF8))
            {
                // Reads until the app closes the connection, so an answer is complete only when
                // the app hangs up.
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Sends a command and waits for the full answer, for steps where nothing needs to happen
        /// in between.
        /// </summary>
        string Pos(string command, int toPort = 0)
        {
            return Answer(Send(command, toPort));
        }

        [Fact]
        public void StartOpensTerminalHidesAndAnswersThePos()
        {
            Start();

            // The label shows the Version reported by the BAXI control.
            Assert.Equal("BBS.BAXI stand-in 1.0", Ui(() => Find("lblBaxiVer").Text));
            Assert.Contains("Init - Open OK", Memo);
            // A POS connection that is reset before it sends leaves the next ones answered
            TcpClient reset = new TcpClient();
            reset.Connect(IPAddress.Loopback, port);
            // A linger time of zero makes Close reset the connection instead of closing it
            // gracefully, so the app sees a connection that dies without sending anything.
            reset.LingerState = new LingerOption(true, 0);
            reset.Client.Close();
            // Amounts are in øre, and the answer starts with 0; followed by the printout, where
            // 10000 is shown as 10000/100 = 100 with remainder 00, giving "100,00".
            string answer = Pos("OverfBel;10000;10000");
            Assert.StartsWith("0;", answer);
            Assert.Contains("100,00", answer);
        }

        [Fact]
        public void SettingsMovePortWidthAndLogFolder()
        {
            // Logg.cfg must exist under COMMPATH\Logg for logging to be on, as the tray menu test
            // shows by creating and deleting it.
            string commPath = Path.Combine(dir, "komm");
            Directory.CreateDirectory(Path.Combine(commPath, "Logg"));
            File.WriteAllText(Path.Combine(commPath, "Logg", "Logg.cfg"), "");
            // The settings contain commented lines starting with # and a key with spaces around
            // the =, so a port of 1 or a width of 10 would mean comments are read, and a wrong
            // port would mean spaces are not trimmed.
            File.WriteAllText("NetsApp.ini", "# TCPIPPORT=1\r\n TCPIPPORT = " + port + "\r\nPRINTWIDTH=32\r\n#PRINTWIDTH=10\r\nCOMMPATH=" + commPath + "\r\n");
            StartApp();

            AssertLineWidth(32, Pos("OverfBel;10000;10000"));
            // Exit runs before the log is read, since the log file is held by the app while it is
            // open.
            Exit();
            string log = File.ReadAllText(Path.Combine(commPath, "Logg", Path.GetFileName(LogFile)));
            Assert.Contains("Init - Starter NetsApp", log);
        }

        static void AssertLineWidth(int width, string answer)
        {
            // Substring(2) drops the "0;" prefix, and RemoveEmptyEntries drops the empty piece
            // after the printout's final CRLF, so only printed lines are measured.
            string[] lines = answer.Substring(2).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.All(lines, line => Assert.Equal(width, line.Length));
        }

        [Fact]
        public void MissingSettingsFileLeavesTheDefaults()
        {
            // No NetsApp.ini is written, so the app listens on port 3333 and prints 24 characters
            // wide.
            StartApp();

            AssertLineWidth(24, Pos("OverfBel;10000;10000", 3333));
        }

        [Fact]
        public void PurchaseShowsWindowAndAnswersApprovedOrRejected()
        {
            Start();

            // The second field is the total that is charged: 12550 øre becomes 125 with remainder
            // 50, giving "125,50".
            TcpClient pos = Send("OverfBel;10000;12550");
            // The terminal has taken the payment
            WaitFor(() => Memo.Contains("Sett inn kort"));
            Assert.True(Shown);
            // While a payment runs, btnSkjul reads Avbryt and aborts instead of hiding.
            Assert.Equal("Avbryt", Ui(() => Find("btnSkjul").Text));
            // The memo shows 100 and 125.5 or 125,5 depending on the culture, so the dot is
            // replaced first.
            Assert.Contains("Varekjøp: 100 Totalbeløp: 125,5", Memo.Replace('.', ','));
            string answer = Answer(pos);
            Assert.StartsWith("0;", answer);
            Assert.Contains("125,50", answer);
            WaitFor(() => !Shown);

            // A total of zero is rejected by the control, which the app answers with 1;.
            Assert.StartsWith("1;", Pos("OverfBel;0;0"));
            WaitFor(() => !Shown);
        }

        [Fact]
        public void PurchaseErrorsAreAnsweredWithTheReason()
        {
            Start();

            // A command without the total field is refused before anything reaches the terminal.
            Assert.Equal("1;feil i overføring", Pos("OverfBel;10000"));
            // Amounts with a comma are not whole øre and get the same refusal.
            Assert.Equal("1;feil i overføring", Pos("OverfBel;100,50;100,50"));
            TcpClient first = Send("OverfBel;10000;10000");
            // The terminal has taken the payment
            WaitFor(() => Memo.Contains("Sett inn kort"));
            // The control is still busy with the first payment, so the second one cannot start.
            Assert.Equal("1;Kan ikke starte transaksjon", Pos("OverfBel;5000;5000"));
            // The first connection is closed without reading its answer.
            first.Close();
        }

        [Fact]
        public void AvbrytAbortsTheRunningPayment()
        {
            Start();

            TcpClient pos = Send("OverfBel;10000;10000");
            // The terminal has taken the payment
            WaitFor(() => Memo.Contains("Sett inn kort"));
            // Pressing btnSkjul during a payment sends Abort, and the control then finishes the
            // payment as rejected after about 1 ms.
            Press("btnSkjul");

            Assert.StartsWith("1", Answer(pos));
            Assert.Contains("Avbryter transaksjon", Memo);
            WaitFor(() => !Shown);
        }

        [Fact]
        public void AdminSessionSendsTheReportOrHides()
        {
            Start();

            // An Admin command shows the window with its tool panel, and btnSkjul changes its text
            // to hide the session.
            TcpClient pos = Admin();
            Assert.Equal("Gjem admin", Ui(() => Find("btnSkjul").Text));
            Assert.True(Ui(() => Find("pnlTools").Visible));
            Press("btnXRapport");
            Assert.StartsWith("0;X-RAPPORT", Answer(pos));
            WaitFor(() => !Shown);

            pos = Admin();
            Press("btnSkjul");
            // A session hidden without using any tool is answered with a bare 0.
            Assert.Equal("0", Answer(pos));
            WaitFor(() => !Shown);
        }

        [Fact]
        public void AvstemmingFromPosAnswersTheBatch()
        {
            Start();
            // Two purchases of 100,00 and 25,00 go into the batch.
            Pos("OverfBel;10000;10000");
            Pos("OverfBel;2500;2500");

            string report = Pos("Avstemming");

            Assert.StartsWith("0;AVSTEMMING", report);
            // A 24-character line has "Antall" (6 characters) and the count right-aligned in the
            // other 18, so there are 17 spaces before "2"; "Sum NOK" has 7 characters, leaving 11
            // spaces before "125,00".
            Assert.Contains("Antall                 2", report);
            Assert.Contains("Sum NOK           125,00", report);
            // Reconciliation starts a new batch, so a second one counts 0.
            Assert.Contains("Antall                 0", Pos("Avstemming"));
        }

        [Fact]
        public void UnknownCommandIsRefused()
        {
            Start();

            Assert.Equal("1;ukjent kommando", Pos("Hei"));
        }

        [Fact]
        public void TerminalToolsInTheWindowRunOnTheTerminal()
        {
            Start();

            // Each tool runs in its own admin session, because each session answers the POS once.
            foreach (string tool in new[] { "btnAvstem", "btnZRapport" })
            {
                TcpClient pos = Admin();
                Press(tool);
                // The answer is read only after the memo reports that the administrative
                // transaction is done.
                WaitFor(() => Memo.Contains("Administrativ transaksjon er fullført"));
                Assert.StartsWith("0;", Answer(pos));
            }
        }

        [Fact]
        public void AnnullerSisteVoidsTheLastPurchaseOnly()
        {
            Start();
            Pos("OverfBel;10000;10000");
            Pos("OverfBel;2500;2500");

            TcpClient pos = Admin();
            // The void removes only the last purchase, 25,00, and leaves the 100,00 one.
            Press("btnAnnul");
            Assert.StartsWith("0;ANNULLERING", Answer(pos));
            string report = Pos("Avstemming");
            Assert.Contains("Antall                 1", report);
            Assert.Contains("Sum NOK           100,00", report);

            pos = Admin();
            Press("btnAnnul");
            // The reconciliation just above emptied the batch, so this void has nothing to cancel
            // and is rejected.
            Assert.Equal("1", Answer(pos));
            Assert.Contains("Transaksjonen ble avvist: ", Memo);
        }

        [Fact]
        public void TerminalTextsAndErrorsAreShownAndLogged()
        {
            // Logg.cfg exists before start, so logging is on from the first line.
            Directory.CreateDirectory(LogPath);
            File.WriteAllText(Path.Combine(LogPath, "Logg.cfg"), "");
            Start();

            Pos("OverfBel;10000;10000");
            Assert.Contains("Beløp kr 100,00 - Sett inn kort", Memo);
            TcpClient pos = Admin();
            // The daily total sends an administration code the BAXI control does not handle, so it
            // raises OnError with code 12601 and then rejects.
            Press("btnDagligOms");
            Assert.StartsWith("1", Answer(pos));
            Assert.Contains("Funksjonen er utgått", Memo);
            Assert.Contains("OnError: 12601 - Funksjonen støttes ikke", Memo);
            Exit();
            // The error must also reach the log file, which can only be read after Exit.
            Assert.Contains("OnError: 12601 - Funksjonen støttes ikke", File.ReadAllText(LogFile));
        }

        [Fact]
        public void TrayMenuStartsAndStopsLogging()
        {
            Start();
            ToolStripItem logging = MenuItem("aktiverLoggingToolStripMenuItem");
            string cfg = Path.Combine(LogPath, "Logg.cfg");

            // The click runs on the UI thread and creates Logg.cfg.
            Ui(() => { logging.PerformClick(); return true; });
            Assert.True(File.Exists(cfg));
            Assert.Equal("Stopp logging", MenuText(logging));

            Ui(() => { logging.PerformClick(); return true; });
            Assert.False(File.Exists(cfg));
            Assert.Equal("Start logging", MenuText(logging));
            // Logging is now off, so the unknown-command line for this request must not appear in
            // the log.
            Pos("Hei");
            // The log file is written alone while it is open
            string log = File.ReadAllText(LogFile);
            Assert.Matches(@"\d\d:\d\d:\d\d: Logging aktivert", log);
            Assert.Contains("Deaktiverer logging", log);
            Assert.DoesNotContain("Ukjent kommando", log);
        }

        // The POS opens an admin session, which shows the window's tools
        TcpClient Admin()
        {
            // The window shows only once the app has taken the Admin command, so tools pressed
            // after this reach a live session.
            TcpClient pos = Send("Admin");
            WaitFor(() => Shown);
            return pos;
        }

        /// <summary>
        /// Text is read after the menu has been shown and closed on the UI thread, so it matches
        /// what a user would see on opening the menu.
        /// </summary>
        string MenuText(ToolStripItem item)
        {
            return Ui(() =>
            {
                ContextMenuStrip menu = (ContextMenuStrip)item.Owner;
                menu.Show();
                menu.Close();
                return item.Text;
            });
        }
    }
}
