// Stand-in for the Nets BAXI payment terminal control (BBS.BAXI): the request and event arguments
// that NetsApp uses. It is no driver for a real terminal; see README.md.
using System;

namespace BBS.BAXI
{
    public delegate void LocalModeEventHandler(object sender, LocalModeEventArgs e);
    public delegate void DisplayTextEventHandler(object sender, DisplayTextEventArgs e);
    public delegate void BaxiErrorEventHandler(object sender, BaxiErrorEventArgs e);
    public delegate void PrintTextEventHandler(object sender, PrintTextEventArgs e);

    public class LocalModeEventArgs : EventArgs
    {
        public int Result;
        public string LocalModeResultData;
    }

    public class DisplayTextEventArgs : EventArgs
    {
        public string DisplayText;
    }

    public class BaxiErrorEventArgs : EventArgs
    {
        public int ErrorCode;
        public string ErrorString;
    }

    public class PrintTextEventArgs : EventArgs
    {
        public string PrintText;
    }

    public class AdministrationArgs
    {
        public short AdmCode;
        public string OperID;
    }

    public class TransferAmountArgs
    {
        public string OperID;
        public byte Type1;
        public byte Type2;
        public byte Type3;
        public int Amount1;
        public int Amount2;
        public int Amount3;
        public string HostData;
        public string ArticleDetails;
        public string PaymentConditionCode;
        public string AuthCode;
    }
}
