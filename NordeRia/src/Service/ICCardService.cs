/*
 * Reads, writes and restores a member code on a contactless card through a serial card reader, and
 * turns a read code into member details. WriteCard and RestoreCard start a background STA thread
 * and return at once, while ReadCard works on the caller's thread; all three take the same lock
 * before touching the reader. Each low-level routine follows one order: close any earlier handle,
 * open the port from the system settings, reset, request, anticollision, select, load a key and
 * authenticate sector 1, then change the key and write, or read, block 5. A nonzero status from a
 * checked step ends in a warning message box rather than an exception reaching the caller.
 */
using NordeRia.Entity;
using NordeRia.Utils;
using System;
using System.Text;
using System.Threading;
using NordeRia.Controls;

namespace NordeRia.Service
{
    class ICCardService
    {
        #region 磁卡读卡器方法
        /// <summary>
        /// Member code handed from WriteCard to the background thread that runs Write_Card; the
        /// local variable of the same name in BindMem hides it.
        /// </summary>
        private static string membercode;

        /// <summary>
        /// Device handle from rf_init, shared by all routines; a value above zero means the reader
        /// opened. Each routine closes the previous handle before opening a new one.
        /// </summary>
        public static int icdev = 0;
        // Reads, writes and restores share icdev, so one of them uses the reader at a time.
        private static readonly object cardLock = new object();

        /// <summary>
        /// Stores the code in the static field, then writes on a background STA thread, so the
        /// caller returns before the card is touched; the outcome is reported only through the
        /// message box Write_Card shows.
        /// </summary>
        public static void WriteCard(string _membercode)
        {
            membercode = _membercode;
            Thread thread = new Thread(() => { lock (cardLock) { Write_Card(); } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 还原IC卡
        /// </summary>
        public static void RestoreCard()
        {
            // Same threading as WriteCard: the restore runs later on a background STA thread under
            // the reader lock, and the caller gets no result.
            Thread thread = new Thread(() => { lock (cardLock) { Restore_Card(); } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 读IC卡
        /// </summary>
        /// <returns></returns>

        public static memberinfo ReadCard()
        {
            // Unlike writes and restores, a read blocks the caller until the card has been read
            // and the member looked up.
            lock (cardLock)
            {
                return BindMem();
            }
        }

        /// <summary>
        /// Returns null when no code was read (no reader configured or a failed read) or when the
        /// member lookup reports failure; otherwise the object filled by GetMemberinfo.
        /// </summary>
        private static memberinfo BindMem()
        {
            memberinfo memberInfo = new memberinfo();
            string membercode = Read_Card();
            if (!string.IsNullOrEmpty(membercode))
            {
                if (!ClientSynRequest.GetMemberinfo(membercode, memberInfo))
                {
                    memberInfo = null;
                }
            }
            else
            {
                memberInfo = null;
            }
            return memberInfo;
        }

        /// <summary>
        /// State left by the last card operation: port and baud come from the settings, tagtype,
        /// snr and size are outputs of request, anticollision and select, st holds the last status
        /// and sec the sector number.
        /// </summary>
        static short port = 0;
        static int baud = 4;
        public static short st;
        static UInt16 tagtype;
        static byte size = 0;
        public static int sec;
        static uint snr = 0;
        /// <summary>
        /// 写IC卡
        /// </summary>
        /// <returns></returns>
        private static void Write_Card()
        {
            // Any failure below, including a nonzero status turned into an exception or a setting
            // that fails to parse, lands in the outer catch and shows the write warning.
            try
            {
                // Only the port setting is consulted here; "none" in any letter case skips the
                // write without a message.
                if (Program.SysParainfo.CardReaderPort.ToLower() == "none")
                {
                    return;
                }
                port = short.Parse(Program.SysParainfo.CardReaderPort);
                baud = int.Parse(Program.SysParainfo.CardReaderBaudRate);
                try
                {
                    // Closes the handle from any earlier operation; an exception here is ignored
                    // so a stale or zero handle cannot stop the new init.
                    iccardcommon.rf_exit(icdev);
                }
                catch { }
                icdev = iccardcommon.rf_init(port, baud);
                if (icdev > 0)
                {
                    mifareone.rf_reset(icdev, 3);
                    // Each checked card step must return status 0; the first nonzero status aborts
                    // the sequence through the thrown exception.
                    st = mifareone.rf_request(icdev, 1, out tagtype);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    // Anticollision yields the card serial in snr, which select needs next and
                    // getICCardSNR later reports.
                    st = mifareone.rf_anticoll(icdev, 0, out snr);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    st = mifareone.rf_select(icdev, snr, out size);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    byte[] key = new byte[17];
                    byte[] buffer = new byte[7];
                    // Authenticates with the same literal key that Restore_Card sets back, so a
                    // restored card can be written again.
                    string authkey = "ffffffffffff";
                    key = System.Text.Encoding.ASCII.GetBytes(authkey);
                    iccardcommon.a_hex(key, buffer, 12);
                    // Sector 1; the data block used below is sec * 4 + 1 = 5.
                    sec = 01;
                    //6字节转成12字节
                    key = System.Text.Encoding.ASCII.GetBytes(authkey);
                    iccardcommon.a_hex(key, buffer, 12);
                    // Loads the key into the reader for key slot 0 and sector 1, which
                    // rf_authentication then uses.
                    st = iccardcommon.rf_load_key(icdev, 0, sec, buffer);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    st = mifareone.rf_authentication(icdev, 0, sec);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    //新密码
                    byte[] newkey = new byte[17];
                    byte[] newbuffer = new byte[7];
                    // The replacement key is the configured card auth code, which Read_Card and
                    // Restore_Card authenticate with afterwards.
                    newkey = System.Text.Encoding.ASCII.GetBytes(BaseService.GetICCardAuthCode());
                    iccardcommon.a_hex(newkey, newbuffer, 12);
                    // Replaces the sector key with newbuffer, passing buffer, the key just used to
                    // authenticate.
                    st = iccardcommon.rf_changeb3(icdev, sec, newbuffer, 0, 0, 0, 1, 0, buffer);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    byte[] blockdata = new byte[16];
                    byte[] key1 = new byte[32];
                    string memberId = membercode; //传入的编号
                    // The code is padded with 'f' to 32 characters, so "1234" becomes "1234"
                    // followed by 28 'f's and fills the 16-byte block; Read_Card strips the
                    // trailing 'f's again.
                    if (memberId.Length < 32)
                    {
                        memberId = memberId.PadRight(32, 'f');
                    }
                    key1 = System.Text.Encoding.ASCII.GetBytes(memberId);                

                    //写入扇区1块1
                   iccardcommon.a_hex(key1, blockdata, 32);
                    // Writes block 5 (1 * 4 + 1); on success the reader beeps and the OK message
                    // appears before the handle is closed.
                    st = mifareone.rf_write(icdev, sec * 4 + 1, blockdata);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    iccardcommon.rf_beep(icdev, 5);
                    CMessageBox.Show( Constants.CardReaderWriteOK);
                    try
                    {
                        st = iccardcommon.rf_exit(icdev);
                    }
                    catch { }
                }
                else
                {
                    throw new ArgumentNullException();
                }
            }
            catch
            {
                CMessageBox.Show( Constants.CardReaderWriteWarning);
            }
        }

        private static void Restore_Card()
        {
            // Returns silently, without a message, when no reader is configured either by type or
            // by port.
            if (Program.SysParainfo.CardReaderType == "无读卡器" || Program.SysParainfo.CardReaderPort.ToLower() == "none")
            {
                return;
            }
            try
            {
                port = short.Parse(Program.SysParainfo.CardReaderPort);
                baud = int.Parse(Program.SysParainfo.CardReaderBaudRate);
                try
                {
                    iccardcommon.rf_exit(icdev);
                }
                catch { }
                icdev = iccardcommon.rf_init(port, baud);
                if (icdev > 0)
                {
                    mifareone.rf_reset(icdev, 3);
                    st = mifareone.rf_request(icdev, 1, out tagtype);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    st = mifareone.rf_anticoll(icdev, 0, out snr);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    st = mifareone.rf_select(icdev, snr, out size);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    byte[] key = new byte[17];
                    byte[] buffer = new byte[7];
                    // Authentication uses the configured auth code that Write_Card put on the
                    // card, so only a card issued with the current code can be restored.
                    string authkey = BaseService.GetICCardAuthCode();
                    key = System.Text.Encoding.ASCII.GetBytes(authkey);
                    iccardcommon.a_hex(key, buffer, 12);
                    sec = 01;
                    //6字节转成12字节
                    key = System.Text.Encoding.ASCII.GetBytes(authkey);
                    iccardcommon.a_hex(key, buffer, 12);
                    st = iccardcommon.rf_load_key(icdev, 0, sec, buffer);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    st = mifareone.rf_authentication(icdev, 0, sec);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    //新密码
                    byte[] newkey = new byte[17];
                    byte[] newbuffer = new byte[7];
                    // Sets the sector key back to the literal key Write_Card authenticates with,
                    // so the card can be issued again.
                    newkey = System.Text.Encoding.ASCII.GetBytes("ffffffffffff");
                    iccardcommon.a_hex(newkey, newbuffer, 12);
                    st = iccardcommon.rf_changeb3(icdev, sec, newbuffer, 0, 0, 0, 1, 0, buffer);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    byte[] blockdata = new byte[16];
                    byte[] key1 = new byte[32];
                    // An empty code padded to 32 'f' characters overwrites the stored member code;
                    // Read_Card turns that into an empty string after TrimEnd, so BindMem then
                    // returns null.
                    string memberId = "";
                    if (memberId.Length < 32)
                    {
                        memberId = memberId.PadRight(32, 'f');
                    }
                    key1 = System.Text.Encoding.ASCII.GetBytes(memberId);                

                    //写入扇区1块1
                    iccardcommon.a_hex(key1, blockdata, 32);
                    st = mifareone.rf_write(icdev, sec * 4 + 1, blockdata);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    iccardcommon.rf_beep(icdev, 5);
                    // Success is reported only by this message; failures show the restore warning
                    // from the catch.
                    CMessageBox.Show( Constants.CardReaderRestoreOK);
                    try
                    {
                        st = iccardcommon.rf_exit(icdev);
                    }
                    catch
                    {}
                }
                else
                {
                    throw new ArgumentNullException();
                }
            }
            catch
            {
                CMessageBox.Show( Constants.CardReaderRestoreWarning);
            }
        }

        /// <summary>
        /// Returns the member code stored in block 5, or an empty string when no reader is
        /// configured or any step fails; only a failure, not a missing reader, shows the read
        /// warning.
        /// </summary>
        public static string Read_Card()
        {
            string memberId = string.Empty;
            if (Program.SysParainfo.CardReaderType == "无读卡器" || Program.SysParainfo.CardReaderPort.ToLower()=="none")
            {
                return memberId;
            }
            try
            {
                port = short.Parse(Program.SysParainfo.CardReaderPort);
                baud = int.Parse(Program.SysParainfo.CardReaderBaudRate);
                try
                {
                    iccardcommon.rf_exit(icdev);
                }
                catch { }
                icdev = iccardcommon.rf_init(port, baud);
                if (icdev > 0)
                {
                    mifareone.rf_reset(icdev, 3);
                    st = mifareone.rf_request(icdev, 1, out tagtype);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    st = mifareone.rf_anticoll(icdev, 0, out snr);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    st = mifareone.rf_select(icdev, snr, out size);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    byte[] key = new byte[17];
                    byte[] buffer = new byte[7];
                    int keylen = 0;
                    // Reads need the configured auth code that Write_Card put on the card; a card
                    // still carrying the literal key fails authentication here unless the two keys
                    // are the same.
                    string authkey = BaseService.GetICCardAuthCode();
                    key = System.Text.Encoding.ASCII.GetBytes(authkey);
                    iccardcommon.a_hex(key, buffer, 12);
                    sec = 01;
                     key = System.Text.Encoding.ASCII.GetBytes(authkey);
                     iccardcommon.a_hex(key, buffer, 12);
                    st = iccardcommon.rf_load_key(icdev, 0, sec, buffer);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    st = mifareone.rf_authentication(icdev, 0, sec);
                    if (st != 0)
                    {
                        throw new ArgumentNullException();
                    }
                    keylen = 0;
                    // key1 holds 32 characters for the 16 block bytes, mirroring the 32-to-16
                    // packing done before writing.
                    byte[] blockdata = new byte[16];//16个字节
                    byte[] key1 = new byte[32];//32个字节
                    //初始化数组
                    keylen = 0;
                    for (; keylen < 16; keylen++)
                    {
                        blockdata[keylen] = 0;
                    }
                    keylen = 0;
                    for (; keylen < 32; keylen++)
                    {
                        key1[keylen] = 0;
                    }
                    //读扇区1块1
                    st = mifareone.rf_read(icdev, sec * 4 + 1, blockdata);
                    // Status 0 from the read of block 5 means blockdata holds the card contents.
                    if (st == 0)
                    {
                        iccardcommon.rf_beep(icdev, 5);
                        iccardcommon.hex_a(blockdata, key1, 16);
                        // Lowercases and drops the trailing 'f' padding; "1234" plus 28 'f's comes
                        // back as "1234".
                        memberId = System.Text.Encoding.ASCII.GetString(key1).ToLower().TrimEnd('f');
                    }
                    else
                    {
                        throw new ArgumentNullException();
                    }
                    try
                    {
                        st = iccardcommon.rf_exit(icdev);
                    }
                    catch { }
                }
                else
                {
                    throw new ArgumentNullException();
                }
            }
            catch
            {
                CMessageBox.Show(Constants.CardReaderReadWarning);
            }
            // memberId is set only after a successful read, so every failure path returns an empty
            // string.
            return memberId;
        }

        public static string getICCardSNR()
        {
            // Serial left by the most recent anticollision call, or 0 before any, padded to 10
            // digits: snr 12345 gives "0000012345", and since a uint has at most 10 digits the
            // result is always 10 characters.
            return snr.ToString().PadLeft(10, '0');
        }
        #endregion
    }
}
