// Stand-in for the Nets BAXI payment terminal control (BBS.BAXI), which no package registry serves.
// It talks to no terminal: it keeps the batch of approved purchases itself and answers as the
// terminal does. A request that is taken shows its display text and finishes later, after a short wait
// that stands in for the customer's card and PIN: the printout first, then OnLocalMode. Its events come
// on the window's thread, through a Windows Forms timer, since Mono's controls take no calls from others.
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace BBS.BAXI
{
    public class BaxiCtrl
    {
        // Administration codes
        const short Reconciliation = 12592;
        const short Abort = 12594;
        const short VoidLastTransaction = 12596;
        const short XReport = 12598;
        const short ZReport = 12599;

        // OnLocalMode results
        const int Approved = 0;
        const int AdministrationDone = 1;
        const int Rejected = 2;

        readonly List<int> batch = new List<int>();
        readonly Timer wait = new Timer();
        Func<LocalModeEventArgs> pending;
        bool open;

        public event LocalModeEventHandler OnLocalMode;
        public event DisplayTextEventHandler OnDisplayText;
        public event BaxiErrorEventHandler OnError;
        public event PrintTextEventHandler OnPrintText;

        public short PrinterWidth { get; set; }
        public int MethodRejectCode { get; private set; }
        public string MethodRejectInfo { get; private set; }
        /// <summary>
        /// Version is a fixed text here, while the real control reports the version of the BAXI
        /// software it runs on.
        /// </summary>
        public string Version { get { return "BBS.BAXI stand-in 1.0"; } }
        public int TerminalReady { get { return open && pending == null ? 1 : 0; } }

        public BaxiCtrl()
        {
            wait.Tick += delegate
            {
                wait.Stop();
                LocalModeEventArgs result = pending();
                pending = null;
                if (OnLocalMode != null)
                {
                    OnLocalMode(this, result);
                }
            };
        }

        /// <summary>
        /// Open reaches no terminal and always returns 1, while the real control opens its
        /// connection to the terminal and returns 0 when that fails.
        /// </summary>
        public int Open()
        {
            open = true;
            return 1;
        }

        public void Close()
        {
            open = false;
        }

        public int TransferAmount(TransferAmountArgs args)
        {
            int amount = args.Amount1;
            return Start("Beløp kr " + Kr(amount) + " - Sett inn kort", delegate
            {
                if (amount <= 0)
                {
                    Print("KJØP", Line("NOK", Kr(amount)), "AVVIST");
                    return Result(Rejected, "Ugyldig beløp");
                }
                batch.Add(amount);
                Print("KJØP", Line("NOK", Kr(amount)), "GODKJENT");
                return Result(Approved, "Godkjent");
            });
        }

        public int Administration(AdministrationArgs args)
        {
            switch (args.AdmCode)
            {
                case Abort:
                    if (pending == null)
                    {
                        return Reject(3, "Ingen transaksjon å avbryte");
                    }
                    pending = () => Result(Rejected, "Avbrutt");
                    wait.Stop();
                    wait.Interval = 1;
                    wait.Start();
                    return 1;
                case Reconciliation:
                    return Start("Avstemming", () => Report("AVSTEMMING", true));
                case XReport:
                    return Start("X-rapport", () => Report("X-RAPPORT", false));
                case ZReport:
                    return Start("Z-rapport", () => Report("Z-RAPPORT", false));
                case VoidLastTransaction:
                    return Start("Annuller siste", VoidLast);
                default:
                    // ReportDailyStoreTotal and other functions that the terminal no longer offers
                    return Start("Funksjon " + args.AdmCode, delegate
                    {
                        if (OnError != null)
                        {
                            OnError(this, new BaxiErrorEventArgs { ErrorCode = args.AdmCode, ErrorString = "Funksjonen støttes ikke" });
                        }
                        return Result(Rejected, "Funksjonen støttes ikke");
                    });
            }
        }

        private int Start(string displayText, Func<LocalModeEventArgs> work)
        {
            if (!open)
            {
                return Reject(1, "Terminalen er ikke åpnet");
            }
            if (pending != null)
            {
                return Reject(2, "Terminalen er opptatt");
            }
            pending = work;
            if (OnDisplayText != null)
            {
                OnDisplayText(this, new DisplayTextEventArgs { DisplayText = displayText });
            }
            wait.Interval = 2000;
            wait.Start();
            return 1;
        }

        private int Reject(int code, string info)
        {
            MethodRejectCode = code;
            MethodRejectInfo = info;
            return 0;
        }

        private LocalModeEventArgs Report(string title, bool newBatch)
        {
            int sum = 0;
            foreach (int amount in batch)
            {
                sum += amount;
            }
            Print(title, Line("Antall", batch.Count.ToString()), Line("Sum NOK", Kr(sum)));
            if (newBatch)
            {
                batch.Clear();
            }
            return Result(AdministrationDone, "");
        }

        private LocalModeEventArgs VoidLast()
        {
            if (batch.Count == 0)
            {
                return Result(Rejected, "Ingen transaksjon å annullere");
            }
            int amount = batch[batch.Count - 1];
            batch.RemoveAt(batch.Count - 1);
            Print("ANNULLERING", Line("NOK", "-" + Kr(amount)));
            return Result(AdministrationDone, "");
        }

        private static LocalModeEventArgs Result(int result, string data)
        {
            return new LocalModeEventArgs { Result = result, LocalModeResultData = data };
        }

        private static string Kr(int ore)
        {
            return ore / 100 + "," + (ore % 100).ToString("00");
        }

        // A line with the text on the left and the value on the right
        private string Line(string text, string value)
        {
            return text + value.PadLeft(Math.Max(0, PrinterWidth - text.Length));
        }

        // Each line is fitted to the printer's width
        private void Print(params string[] lines)
        {
            StringBuilder printText = new StringBuilder();
            foreach (string line in lines)
            {
                printText.Append(line.PadRight(PrinterWidth).Substring(0, PrinterWidth)).Append("\r\n");
            }
            if (OnPrintText != null)
            {
                OnPrintText(this, new PrintTextEventArgs { PrintText = printText.ToString() });
            }
        }
    }
}
