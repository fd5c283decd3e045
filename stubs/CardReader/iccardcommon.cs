// Stand-in for the card reader library's common calls (iccardcommon): open and close the reader, beep, load and change keys, hex conversion.
using System;

namespace NordeRia.Service
{
    /// <summary>
    /// Every call returns 0 when it worked and non-zero when it did not; rf_init returns a device
    /// handle above 0, or a value of 0 or below when no reader opens.
    /// </summary>
    public static class iccardcommon
    {
        public static int rf_init(short port, int baud)
        {
            if (port < 0 || baud < 0)
            {
                return ReaderDevice.NoDevice;
            }
            lock (ReaderDevice.Sync)
            {
                return ReaderDevice.Open();
            }
        }

        public static short rf_exit(int icdev)
        {
            lock (ReaderDevice.Sync)
            {
                return ReaderDevice.Close(icdev) ? ReaderDevice.Ok : ReaderDevice.NoDevice;
            }
        }

        /// <summary>
        /// There is no buzzer: nothing sounds.
        /// </summary>
        public static short rf_beep(int icdev, int msec)
        {
            return ReaderDevice.Ok;
        }

        /// <summary>
        /// Keeps the 6-byte key for later authentication of sector secnr in key mode mode.
        /// </summary>
        public static short rf_load_key(int icdev, int mode, int secnr, byte[] key)
        {
            lock (ReaderDevice.Sync)
            {
                ReaderDevice device = ReaderDevice.Find(icdev);
                if (device == null)
                {
                    return ReaderDevice.NoDevice;
                }
                if (!ReaderDevice.IsKeyMode(mode) || !ReaderDevice.IsSector(secnr) || key == null || key.Length < CardFile.KeySize)
                {
                    return ReaderDevice.BadArgument;
                }
                byte[] copy = new byte[CardFile.KeySize];
                Array.Copy(key, copy, CardFile.KeySize);
                device.LoadKey(mode, secnr, copy);
                return ReaderDevice.Ok;
            }
        }

        /// <summary>
        /// Writes the trailer of the authenticated sector: key A, the access bits made from the
        /// access condition (0 to 7) of blocks 0 to 3 and the user byte bk, key B.
        /// </summary>
        public static short rf_changeb3(int icdev, int sector, byte[] keyA, int b0, int b1, int b2, int b3, int bk, byte[] keyB)
        {
            lock (ReaderDevice.Sync)
            {
                ReaderDevice device = ReaderDevice.Find(icdev);
                if (device == null)
                {
                    return ReaderDevice.NoDevice;
                }
                if (!ReaderDevice.IsSector(sector) || keyA == null || keyA.Length < CardFile.KeySize
                    || keyB == null || keyB.Length < CardFile.KeySize
                    || !IsCondition(b0) || !IsCondition(b1) || !IsCondition(b2) || !IsCondition(b3)
                    || bk < 0 || bk > 0xFF)
                {
                    return ReaderDevice.BadArgument;
                }
                if (!device.Selected || device.AuthenticatedSector != sector)
                {
                    return ReaderDevice.NotAuthenticated;
                }
                byte[] image = CardFile.Load();
                if (image == null || CardFile.Serial(image) != device.Serial)
                {
                    device.DropCard();
                    return ReaderDevice.NoCard;
                }
                int offset = CardFile.TrailerBlock(sector) * CardFile.BlockSize;
                Array.Copy(keyA, 0, image, offset, CardFile.KeySize);
                byte[] access = CardFile.AccessBits(b0, b1, b2, b3, bk);
                Array.Copy(access, 0, image, offset + CardFile.KeySize, access.Length);
                Array.Copy(keyB, 0, image, offset + 10, CardFile.KeySize);
                return CardFile.Save(image) ? ReaderDevice.Ok : ReaderDevice.WriteFailed;
            }
        }

        /// <summary>
        /// Packs len ASCII hex characters of hex (either case) into len / 2 bytes of bin. len must be
        /// even; nothing is written when a character is not a hex digit.
        /// </summary>
        public static short a_hex(byte[] hex, byte[] bin, int len)
        {
            if (hex == null || bin == null || len < 0 || len % 2 != 0 || hex.Length < len || bin.Length < len / 2)
            {
                return ReaderDevice.BadArgument;
            }
            for (int i = 0; i < len; i++)
            {
                if (HexValue(hex[i]) < 0)
                {
                    return ReaderDevice.BadArgument;
                }
            }
            for (int i = 0; i < len / 2; i++)
            {
                bin[i] = (byte)((HexValue(hex[2 * i]) << 4) | HexValue(hex[2 * i + 1]));
            }
            return ReaderDevice.Ok;
        }

        /// <summary>
        /// Spells len bytes of bin as 2 * len upper-case ASCII hex characters in hex.
        /// </summary>
        public static short hex_a(byte[] bin, byte[] hex, int len)
        {
            if (bin == null || hex == null || len < 0 || bin.Length < len || hex.Length < 2 * len)
            {
                return ReaderDevice.BadArgument;
            }
            const string digits = "0123456789ABCDEF";
            for (int i = 0; i < len; i++)
            {
                hex[2 * i] = (byte)digits[bin[i] >> 4];
                hex[2 * i + 1] = (byte)digits[bin[i] & 0x0F];
            }
            return ReaderDevice.Ok;
        }

        private static bool IsCondition(int condition)
        {
            return condition >= 0 && condition <= 7;
        }

        private static int HexValue(byte c)
        {
            if (c >= '0' && c <= '9')
            {
                return c - '0';
            }
            if (c >= 'a' && c <= 'f')
            {
                return c - 'a' + 10;
            }
            if (c >= 'A' && c <= 'F')
            {
                return c - 'A' + 10;
            }
            return -1;
        }
    }
}
