/*
 * Runs a tray-resident window that links a payment terminal control (Baxi) with a local TCP
 * client. A background thread accepts one connection at a time, reads a single command and hands
 * it to the UI thread. There, processCommand starts a transfer, a reconciliation or an admin
 * session and sets the ...FraMelrefen flags. The terminal's events then report the outcome: print
 * text collects in ReturnString, and Baxi_OnLocalMode sends one reply, which closes the
 * connection, then hides the window when SkjulVedReturn is set. Operators can also run admin
 * functions by hand, and a monthly log file records activity while a marker file exists.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using System.Net.Sockets;
using System.IO;


namespace BBSApp
{
    public partial class MainForm : Form
    {

        /// <summary>
        /// Administration codes passed as AdmCode to Baxi.Administration; the short values go to
        /// the control unchanged.
        /// </summary>
        enum EAdministrationCode : short
        {
            Reconciliation = 12592,
            Abort = 12594,
            VoidLastTransaction = 12596,
            XReport = 12598,
            ZReport = 12599,
            ReportDailyStoreTotal = 12601
        }

        /// <summary>
        /// Amount type bytes for the Type1 to Type3 slots of TransferAmountArgs.
        /// </summary>
        enum ETypeInTransferAmount : byte
        {
            None = 48,
            PurchaseAmount = 51
        }

        // Member variables
        short PrintWidth = 24;
        /// <summary>
        /// Port for the TCP listener; LesKonfig must set it before InitializeComponent creates the
        /// listener with it.
        /// </summary>
        short TCPIPPort = 3333;
        /// <summary>
        /// When true, Baxi_OnLocalMode calls Skjul after reporting a result, which hides the window
        /// and clears all session flags.
        /// </summary>
        bool SkjulVedReturn;
        /// <summary>
        /// Base folder from the COMMPATH setting, kept with a trailing backslash; the log folder is
        /// built under it.
        /// </summary>
        string CommandArea = "c:\\bopos\\";
        /// <summary>
        /// Session flags set by processCommand for a command from the TCP client; they decide which
        /// terminal results get a reply and how the hide button behaves, and Skjul clears all
        /// three.
        /// </summary>
        bool AdminFraMelrefen;
        bool TransFraMelrefen;
        bool AvstemFraMelrefen;
        /// <summary>
        /// Receipt text gathered from OnPrintText events during a terminal operation, sent with the
        /// reply and cleared after each OnLocalMode result.
        /// </summary>
        string ReturnString = "";

        TcpListener tcpListener;
        Thread listenThread;
        /// <summary>
        /// Client of the latest accepted connection, written by the listener thread and read by
        /// sendToMelrefen on the UI thread; each new connection replaces it.
        /// </summary>
        TcpClient tcpClient;

        string LoggPath;
        /// <summary>
        /// Path of the marker file whose existence switches logging on; see LoggingAktivert.
        /// </summary>
        string LoggCfg;
        FileStream LoggFil;
        bool LoggFilOpen;
        /// <summary>
        /// Month of the open log file; AddToLogg compares it with the current month to roll over to
        /// a new file.
        /// </summary>
        int LoggMnd;

        /// <summary>
        /// Lets MainForm_Activated hide the form only on its first activation, so the app starts in
        /// the tray.
        /// </summary>
        bool FirstActivation = true;
        public MainForm()
        {
            // Configuration is read first because InitializeComponent creates the TCP listener
            // from TCPIPPort and starts the listener thread.
            LesKonfig();
            InitializeComponent();
            // The log is opened before the first AddToLogg so startup messages reach the file.
            if (LoggingAktivert())
            {
                InitLogg();
            }
            AddToLogg("Init - Starter NetsApp",false);
            Baxi.PrinterWidth = PrintWidth;
            AddToLogg("Init - Åpner kommunikasjon med betalingsterminal", false);
            // Open reports success with a non-zero return; on zero the reject code and info
            // describe the failure.
            if (Baxi.Open() != 0)
            {
                AddToLogg("Init - Open OK", true);
            }
            else
            {
                AddToLogg("Init - Open feilet med feil kode " + Baxi.MethodRejectCode + ", " + Baxi.MethodRejectInfo, true);
            }
            lblBaxiVer.Text = Baxi.Version;
        }

        /// <summary>
        /// Reads key=value lines from NetsApp.ini in the current working directory. Lines starting
        /// with # after leading spaces are skipped, keys are matched case-insensitively after
        /// trimming, and lines with no key, an empty value or an unknown key are ignored. For
        /// example '  commpath = d:\pos ' sets CommandArea to 'd:\pos\'. A number that
        /// Convert.ToInt16 cannot parse, or one above 32767, throws, and the empty catch ends
        /// reading, so later lines keep their defaults.
        /// </summary>
        private void LesKonfig()
        {
            string line;
            string KonfigPath;

            KonfigPath = Directory.GetCurrentDirectory() + "\\NetsApp.ini";

            

            if (File.Exists(KonfigPath))
            {
                try
                {
                    StreamReader sr = new StreamReader(KonfigPath);

                    while ((line = sr.ReadLine()) != null)
                    {
                        line = line.TrimStart();
                        if (!line.StartsWith("#"))
                        {
                            int pos = line.IndexOf('=');
                            if ((pos > 0) && (line.Length > pos + 1))
                            {
                                string key = line.Substring(0, pos);
                                key = key.ToUpper();
                                key = key.Trim();
                                string value = line.Substring(pos + 1);
                                value = value.Trim();

                                if (key == "PRINTWIDTH")
                                {
                                    PrintWidth = Convert.ToInt16(value);
                                }
                                else if (key == "COMMPATH")
                                {
                                    CommandArea = value;
                                    if (!(CommandArea.EndsWith("\\")))
                                    {
                                        CommandArea = CommandArea + "\\";
                                    }
                                }
                                else if (key == "TCPIPPORT")
                                {
                                    TCPIPPort = Convert.ToInt16(value);
                                }
                            }



                        }
                    }

                    sr.Close();
                }
                catch { }
            }

            // Log paths are derived even when no ini file exists, so they then follow the default
            // CommandArea.
            LoggPath = CommandArea + "Logg\\";
            LoggCfg = LoggPath + "Logg.cfg";
        }


        /// <summary>
        /// Closes the terminal connection before the designer components are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Baxi.Close();
                if (components != null) { components.Dispose(); }
            }
            base.Dispose(disposing);

        }





        /// <summary>
        /// Logging is on exactly when the marker file LoggCfg exists, so the setting survives
        /// restarts.
        /// </summary>
        private Boolean LoggingAktivert()
        {
            if (File.Exists(LoggCfg))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Makes sure the log folder exists; returns false if it cannot be created.
        /// </summary>
        private Boolean PrepareLoggPath()
        {

            
            try
            {
                if (!Directory.Exists(LoggPath))
                {
                    Directory.CreateDirectory(LoggPath);
                }

                return true;
            }
            catch
            {

            }

            return false;
        }
        /// <summary>
        /// Turns logging on by creating the empty marker file and opening the log; does nothing if
        /// logging is already on.
        /// </summary>
        private void AktiverLogging()
        {
            if (!LoggingAktivert())
            {
                try
                {
                    if (PrepareLoggPath())
                    {
                        FileStream fs;
                        fs = File.Create(LoggCfg);
                        fs.Close();

                        InitLogg();
                        AddToLogg("Logging aktivert",false);
                    }
                }
                catch { }
            }

        }

        /// <summary>
        /// Writes a last message, closes the log file and deletes the marker, so logging stays off
        /// after a restart.
        /// </summary>
        private void DeaktiverLogging()
        {
            if (LoggingAktivert())
            {
                AddToLogg("Deaktiverer logging", false);
                CloseLogg();
                try
                {
                    File.Delete(LoggCfg);
                }
                catch { }
            }
        }

        /// <summary>
        /// Opens or creates the current month's log file in append mode, named from the year and a
        /// two-digit month (month 3 gives _03). If this fails, LoggFilOpen stays false and later
        /// AddToLogg calls only write to the memo.
        /// </summary>
        private void InitLogg()
        {
            if (!LoggFilOpen)
            {
                try
                {
                    if (PrepareLoggPath())
                    {
                        string NyFil;

                        DateTime d = DateTime.Now;

                        LoggMnd = d.Month;

                        NyFil = LoggPath + "NetsApp_" + d.Year + "_" + LoggMnd.ToString("d2") + ".log";
                        LoggFil = new System.IO.FileStream(NyFil, System.IO.FileMode.Append, System.IO.FileAccess.Write);



                        LoggFilOpen = true;
                    }
                }
                catch { }

            }


        }

        /// <summary>
        /// Resetting LoggMnd marks that no month's file is open.
        /// </summary>
        private void CloseLogg()
        {
            if (LoggFilOpen)
            {
                try
                {
                    LoggFil.Close();
                    LoggFilOpen = false;
                    LoggMnd = 0;
                }
                catch { }
            }
        }

        /// <summary>
        /// Writes a timestamped line to the log file when it is open, first moving to a new file if
        /// the month has changed. When VisIMemo is true it also echoes the message to the memo,
        /// whether or not logging is on.
        /// </summary>
        private void AddToLogg(string Msg, bool VisIMemo)
        {
            if (LoggFilOpen)
            {
                if (System.DateTime.Now.Month != LoggMnd)
                {
                    // Ny måned. Finn nytt filnavn og åpne en ny fil
                    CloseLogg();
                    InitLogg();
                }

                
                StreamWriter sw;

                try
                {
                    // A new writer wraps the shared stream on each call and is not disposed, since
                    // disposing it would close LoggFil; Flush pushes the line out at once.
                    sw = new StreamWriter(LoggFil);

                    // Seeking to the end makes each line follow what earlier writers wrote.
                    sw.BaseStream.Seek(0, SeekOrigin.End);
                    
                    sw.WriteLine(System.DateTime.Now + ": " + Msg);
                    sw.Flush();
                }
                catch { }

            }

            if (VisIMemo)
            {
                VisTekst(Msg);
            }
            
        }









    #region Helpers

        /// <summary>
        /// Shows the window on top. During a client transfer or reconciliation the tools panel is
        /// hidden and the hide button reads 'Avbryt', which btnSkjul_Click checks by its text.
        /// </summary>
        private void Presenter()
        {
            if (TransFraMelrefen || AvstemFraMelrefen)
            {
                pnlTools.Visible = false;
                btnSkjul.Text = "Avbryt";
            }
            else
            {
                pnlTools.Visible = true;
                btnSkjul.Text = "Gjem admin";
            }
                
            Show();
            WindowState = FormWindowState.Normal;
            TopMost = true;
            this.BringToFront();
        }

        /// <summary>
        /// Ends any client session by clearing every flag, then hides and minimizes the window;
        /// FormClosing uses the minimized state to pick its prompt.
        /// </summary>
        private void Skjul()
        {
            AdminFraMelrefen = false;
            TransFraMelrefen = false;
            AvstemFraMelrefen = false;
            SkjulVedReturn = false;
            this.Hide();
            TopMost = false;
            WindowState = FormWindowState.Minimized;
        }

    #endregion

    #region Events

        /// <summary>
        /// The first activation happens when the form is first shown, so hiding here leaves only
        /// the tray icon.
        /// </summary>
        private void MainForm_Activated(object sender, EventArgs e)
        {
            if (FirstActivation)
            {
                Skjul();
                FirstActivation = false;
            }
        }

        /// <summary>
        /// Asks for confirmation unless Windows is shutting down, and answering No cancels the
        /// close. Otherwise the listener is stopped before its thread is aborted, and the log is
        /// closed last.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.WindowsShutDown)
            {
                DialogResult Result;
                if (this.WindowState == FormWindowState.Minimized)
                {
                    Result = MessageBox.Show(this,
                            "Sikker på at du vil avslutte kommunikasjonen med betalingsterminalen?\n" +
                            "Dette vil i så fall føre til at du ikkje kan bruke betalingsterminal i Melrefen.\n\nLikevel avslutte?" , "Obs!",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                }
                else
                {
                    Result = MessageBox.Show(this,
                        "Du er nå i ferd med å stenge av kommunikasjonen med betalingsterminalen.\n" +
                        "For å beholde kommunikasjonen, men gå tilbake uten å gjøre noe, kan du bruke\n" +
                        "'Gjem admin'-knappen.\n\n" +
                        "Vil du stenge av?", "Obs!",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                }
                                                     

                if (Result == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            tcpListener.Stop();
            listenThread.Abort();
            AddToLogg("--- NetsApp avslutter", false);
            CloseLogg();
        }


        /// <summary>
        /// In an admin session the client gets a success reply with no text. During a client
        /// transfer or reconciliation with TerminalReady 0, an abort is sent and the reply is left
        /// to the terminal's OnLocalMode result. Otherwise an 'Avbryt' label sends an abort and, in
        /// a client session, replies failure at once; any other label just hides.
        /// </summary>
        private void btnSkjul_Click(object sender, EventArgs e)
        {
            if (AdminFraMelrefen)
            {
                sendToMelrefen("0", "");
                Skjul();
                return;
            }

            if (TransFraMelrefen || AvstemFraMelrefen)
            {
                if (Baxi.TerminalReady == 0)
                {
                    AddToLogg("Avbryter transaksjon", true);

                    BBS.BAXI.AdministrationArgs a = new BBS.BAXI.AdministrationArgs();
                    a.AdmCode = (short)EAdministrationCode.Abort;
                    a.OperID = "0000";
                    Baxi.Administration(a);
                    return;
                }
            }

            if (btnSkjul.Text == "Avbryt")
            {
                BBS.BAXI.AdministrationArgs a = new BBS.BAXI.AdministrationArgs();
                a.AdmCode = (short)EAdministrationCode.Abort;
                a.OperID = "0000";
                Baxi.Administration(a);
                AddToLogg("Transaksjonen ble avbrutt", true);

                if (TransFraMelrefen || AdminFraMelrefen || AvstemFraMelrefen)
                {
                    sendToMelrefen("1", "Transaksjonen ble avbrutt av operatør");
                    Skjul();
                    return;
                }   
            }
            else
            {
                Skjul();
            }
        }


        /// <summary>
        /// In a client admin session, SkjulVedReturn makes the window hide once the terminal
        /// reports the result.
        /// </summary>
        private void btnXRapport_Click(object sender, EventArgs e)
        {
            AddToLogg("X-Rapport", true);
            if (AdminFraMelrefen)
            {
                SkjulVedReturn = true;
            }
            BBS.BAXI.AdministrationArgs a = new BBS.BAXI.AdministrationArgs();
            a.AdmCode = (short)EAdministrationCode.XReport;
            a.OperID = "0000";
            Baxi.Administration(a);
        }

        private void btnZRapport_Click(object sender, EventArgs e)
        {
            AddToLogg("Z-Rapport", true);
            if (AdminFraMelrefen)
            {
                SkjulVedReturn = true;
            }
            BBS.BAXI.AdministrationArgs a = new BBS.BAXI.AdministrationArgs();
            a.AdmCode = (short)EAdministrationCode.ZReport;
            a.OperID = "0000";
            Baxi.Administration(a);
        }


        /// <summary>
        /// Logs that the function is outdated but still sends the administration request.
        /// </summary>
        private void btnDagligOms_Click(object sender, EventArgs e)
        {

            AddToLogg("Daglig omsetning", true);
            AddToLogg("Funksjonen er utgått", true);
            if (AdminFraMelrefen)
            {
                SkjulVedReturn = true;
            }
            BBS.BAXI.AdministrationArgs a = new BBS.BAXI.AdministrationArgs();
            a.AdmCode = (short)EAdministrationCode.ReportDailyStoreTotal;
            a.OperID = "0000";
            Baxi.Administration(a);

        }

        /// <summary>
        /// Unlike the other admin buttons, this one does not set SkjulVedReturn.
        /// </summary>
        private void btnAnnul_Click(object sender, EventArgs e)
        {
            AddToLogg("Annuller siste transaksjon", true);
            BBS.BAXI.AdministrationArgs a = new BBS.BAXI.AdministrationArgs();
            a.AdmCode = (short)EAdministrationCode.VoidLastTransaction;
            a.OperID = "0000";
            Baxi.Administration(a);
        }

        private void btnAvstem_Click(object sender, EventArgs e)
        {
            AddToLogg("Avstemming", true);
            if (AdminFraMelrefen)
            {
                SkjulVedReturn = true;
            }
            BBS.BAXI.AdministrationArgs a = new BBS.BAXI.AdministrationArgs();
            a.AdmCode = (short)EAdministrationCode.Reconciliation;
            a.OperID = "0000";
            Baxi.Administration(a);
        }


        private void visToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Presenter();
        }

        private void avsluttToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void aktiverLoggingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (LoggingAktivert())
            {
                DeaktiverLogging();
            }
            else
            {
                AktiverLogging();
            }
               
        }


        /// <summary>
        /// The Show item is always hidden; the toggle label follows the marker file's current
        /// state.
        /// </summary>
        private void Meny_Opening(object sender, CancelEventArgs e)
        {
            visToolStripMenuItem.Visible = false;
            if (LoggingAktivert())
            {
                aktiverLoggingToolStripMenuItem.Text = "Stopp logging";
            }
            else
            {
                aktiverLoggingToolStripMenuItem.Text = "Start logging";
            }
        }


        /// <summary>
        /// Result 0 is a completed payment, answered for transfer and admin sessions. Result 1 is a
        /// completed administration, answered for admin and reconciliation sessions. Any other
        /// value is a rejection, answered with '1' for every session. Each reply carries the
        /// collected receipt text.
        /// </summary>
        private void Baxi_OnLocalMode(object sender, BBS.BAXI.LocalModeEventArgs e)
        {

            if (e.Result == 0) 
            {
                AddToLogg("Transaksjonen er godkjent", true);
                if (TransFraMelrefen || AdminFraMelrefen)
                {
                    sendToMelrefen("0", ReturnString);
                }
            }
            else if (e.Result == 1)
            {
                AddToLogg("Administrativ transaksjon er fullført", true);
                if (AdminFraMelrefen || AvstemFraMelrefen)
                {
                    sendToMelrefen("0", ReturnString);
                }
            }
            else
            {
                AddToLogg("Transaksjonen ble avvist: " + e.LocalModeResultData, true);
                if (TransFraMelrefen || AdminFraMelrefen || AvstemFraMelrefen)
                {
                    sendToMelrefen("1", ReturnString);
                }
            }
            // Cleared whether or not a reply was sent, so the next operation starts with empty
            // receipt text.
            ReturnString = "";
            if (SkjulVedReturn)
            {
                Skjul();
            }
        }

        private void Baxi_OnError(object sender, BBS.BAXI.BaxiErrorEventArgs e)
        {
            AddToLogg("OnError: " + e.ErrorCode + " - " + e.ErrorString, true);
        }

        private void Baxi_OnDisplayText(object sender, BBS.BAXI.DisplayTextEventArgs e)
        {
            VisTekst(e.DisplayText);
        }

        /// <summary>
        /// Print text arrives in pieces and is joined until the next OnLocalMode.
        /// </summary>
        private void Baxi_OnPrinterText(object sender, BBS.BAXI.PrintTextEventArgs e)
        {
            ReturnString = ReturnString + e.PrintText;
        }


        #endregion

        private void FjernTekst()
        {
            memo.Clear();
        }

        private void VisTekst(string Msg)
        {
            memo.AppendText(Msg + "\r\n");
        }


        /// <summary>
        /// Sends Result, followed by ';' and PrinterText when that is non-empty, as UTF-8, then
        /// closes the connection, so each connection gets at most one reply. For example ('0',
        /// 'TEXT') sends '0;TEXT' and ('1', '') sends '1'. Write failures are only logged.
        /// </summary>
        private void sendToMelrefen(string Result, string PrinterText)
        {
            AddToLogg("SendToMelrefen: " + Result, false);
            if (tcpClient != null && tcpClient.Connected)
            {
                NetworkStream clientStream = tcpClient.GetStream();
                UTF8Encoding encoding = new UTF8Encoding();
                string sendStreng = Result;

                if (PrinterText != "")
                {
                    sendStreng = sendStreng + ";" + PrinterText;
                }

                if (clientStream.CanWrite)
                {

                    try
                    {
                        clientStream.Write(encoding.GetBytes(sendStreng), 0, encoding.GetByteCount(sendStreng));
                    }
                    catch (Exception ex)
                    {
                        AddToLogg("SendToMelrefen : Noe gikk galt i skriving til klienten", false);
                        AddToLogg(ex.Message, false);
                    }
                }
                else
                {
                    AddToLogg("SendToMelrefen : Kan ikke skrive til klienten", false);
                }
                tcpClient.Close();
            }
            else
            {
                AddToLogg("SendToMelrefen har ingen klientforbindelse ", false);
            }

        }



        /// <summary>
        /// Handles one command from the TCP client on the UI thread, with fields split on ';'.
        /// 'OverfBel;purchase;total' starts a payment with amounts in hundredths, 'Admin' opens the
        /// window for operator admin, 'Avstemming' starts a reconciliation, and anything else gets
        /// a '1' reply.
        /// </summary>
        private void processCommand(String line)
        {
            FjernTekst();
            string[] cmd;
            cmd = line.Split(";".ToCharArray());
            
            int varekjop;
            int totalbelop;
            int txnresult;
            if (cmd[0].Trim() == "OverfBel")
            {
                // Exactly three fields are required; int.TryParse accepts surrounding whitespace
                // such as a trailing newline, but not decimals.
                if (cmd.Length != 3 || !int.TryParse(cmd[1], out varekjop) || !int.TryParse(cmd[2], out totalbelop))
                {
                    AddToLogg("Feil i overførkommando", true);
                    sendToMelrefen("1", "feil i overføring");
                    return;
                }

                // The session is marked before TransferAmount so the later OnLocalMode result gets
                // a reply and hides the window.
                TransFraMelrefen = true;
                SkjulVedReturn = true;
                Presenter();

                // When the total is larger, both amounts are sent. 'OverfBel;12500;15000' logs 125
                // and 150 and sends 15000 as the purchase amount, with 12500 in the second slot;
                // otherwise only the purchase amount is sent.
                if (totalbelop > varekjop)
                {
                    AddToLogg("Varekjøp: " + ( varekjop/100.0) + " Totalbeløp: " + (totalbelop/100.0), true);
                    BBS.BAXI.TransferAmountArgs args = new BBS.BAXI.TransferAmountArgs();

                    args.OperID = "0000";
                    args.Type1 = (byte)ETypeInTransferAmount.PurchaseAmount;
                    args.Amount1 = totalbelop;
                    args.Type2 = (byte)ETypeInTransferAmount.None;
                    args.Amount2 = varekjop;
                    args.Type3 = (byte)ETypeInTransferAmount.None;
                    args.Amount3 = 0;

                    args.HostData = "";
                    args.ArticleDetails = "";
                    args.PaymentConditionCode = "";
                    args.AuthCode = "";

                    txnresult = Baxi.TransferAmount(args);
                }
                else
                {
                    AddToLogg("Varekjøp: " + ( varekjop/100.0) , true);
                    BBS.BAXI.TransferAmountArgs args = new BBS.BAXI.TransferAmountArgs();

                    args.OperID = "0000";
                    args.Type1 = (byte)ETypeInTransferAmount.None;
                    args.Amount1 = varekjop;
                    args.Type2 = (byte)ETypeInTransferAmount.None;
                    args.Amount2 = 0;
                    args.Type3 = (byte)ETypeInTransferAmount.None;
                    args.Amount3 = 0;

                    args.HostData = "";
                    args.ArticleDetails = "";
                    args.PaymentConditionCode = "";
                    args.AuthCode = "";

                    txnresult = Baxi.TransferAmount(args);
                }

                // A zero return means the transaction did not start, except when MethodRejectCode
                // is 2007; the client is then told at once and the window stays open.
                if ((txnresult == 0) && (Baxi.MethodRejectCode != 2007))
                {
                    AddToLogg("Feil - Kan ikke starte transaksjon", true); 
                    SkjulVedReturn = false;
                    sendToMelrefen("1", "Kan ikke starte transaksjon");
                }

            }
            else if (cmd[0].Trim() == "Admin")
            {
                SkjulVedReturn = true;
                AdminFraMelrefen = true;
                Presenter();
            }
            else if (cmd[0].Trim() == "Avstemming")
            {
                // Reconciliation starts at once; Presenter then hides the tools because
                // AvstemFraMelrefen is set.
                SkjulVedReturn = true;
                AvstemFraMelrefen = true;
                BBS.BAXI.AdministrationArgs a = new BBS.BAXI.AdministrationArgs();
                a.AdmCode = (short)EAdministrationCode.Reconciliation;
                a.OperID = "0000";
                Baxi.Administration(a);
                Presenter();
            }

            else
            {

                AddToLogg("Ukjent kommando - " + cmd[0].Trim(), false);
                sendToMelrefen("1", "ukjent kommando");
            }
        }


        /// <summary>
        /// Runs on the listener thread. Each accepted connection is read once into a 4096-byte
        /// buffer and decoded as ASCII, so a command must arrive in one read and non-ASCII bytes
        /// become '?'. Invoke blocks until processCommand finishes on the UI thread, so connections
        /// are handled one at a time. The connection stays open for sendToMelrefen to answer and
        /// close. A connection closed without data gives an empty command, which processCommand
        /// treats as unknown.
        /// </summary>
        private void ListenForClients()
        {
            tcpListener.Start();

            while (true)
            {
                //blocks until a client has connected to the server
                tcpClient = tcpListener.AcceptTcpClient();

                NetworkStream clientStream = tcpClient.GetStream();

                
                byte[] message = new byte[4096];
                int bytesRead = 0;


                try
                {
                    //blocks until a client sends a message
                    bytesRead = clientStream.Read(message, 0, message.Length);
                }
                catch (Exception ex)
                {
                    AddToLogg("En socket-error har oppstått", false);
                    AddToLogg(ex.Message, false);
                    //a socket error has occured
                    tcpClient.Close();
                    // The failed connection is closed and the loop waits for the next one.
                    continue;
                }


                //message has successfully been received

                ASCIIEncoding encoder = new ASCIIEncoding();
                // Kommandoen utføres i vinduets egen tråd
                Invoke(new Action<string>(processCommand), encoder.GetString(message, 0, bytesRead));

            }

        }




    }

}
