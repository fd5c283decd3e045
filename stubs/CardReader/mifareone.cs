// Stand-in for the card reader library's card calls (mifareone): find, select and authenticate the card, read and write its blocks.
using System;

namespace NordeRia.Service
{
    /// <summary>
    /// Each call returns 0 when it worked and non-zero when it did not. Blocks are numbered 0 to 63
    /// across the card (sector * 4 + block in sector).
    /// </summary>
    public static class mifareone
    {
        /// <summary>
        /// Turns the field off and on: any card present must be requested and selected again.
        /// </summary>
        public static short rf_reset(int icdev, int msec)
        {
            lock (ReaderDevice.Sync)
            {
                ReaderDevice device = ReaderDevice.Find(icdev);
                if (device == null)
                {
                    return ReaderDevice.NoDevice;
                }
                device.DropCard();
                return ReaderDevice.Ok;
            }
        }

        /// <summary>
        /// Asks for a card in the field (mode 0: idle cards, 1: all). tagType is the card's answer,
        /// 0x0004 for a 1K card.
        /// </summary>
        public static short rf_request(int icdev, int mode, out ushort tagType)
        {
            tagType = 0;
            lock (ReaderDevice.Sync)
            {
                ReaderDevice device = ReaderDevice.Find(icdev);
                if (device == null)
                {
                    return ReaderDevice.NoDevice;
                }
                if (mode != 0 && mode != 1)
                {
                    return ReaderDevice.BadArgument;
                }
                device.DropCard();
                byte[] image = CardFile.Load();
                if (image == null)
                {
                    return ReaderDevice.NoCard;
                }
                device.Requested = true;
                tagType = 0x0004;
                return ReaderDevice.Ok;
            }
        }

        /// <summary>
        /// The serial of the card requested, from its block 0.
        /// </summary>
        public static short rf_anticoll(int icdev, int bcnt, out uint snr)
        {
            snr = 0;
            lock (ReaderDevice.Sync)
            {
                ReaderDevice device = ReaderDevice.Find(icdev);
                if (device == null)
                {
                    return ReaderDevice.NoDevice;
                }
                if (!device.Requested)
                {
                    return ReaderDevice.NoCard;
                }
                byte[] image = CardFile.Load();
                if (image == null)
                {
                    device.DropCard();
                    return ReaderDevice.NoCard;
                }
                device.Serial = CardFile.Serial(image);
                device.HasSerial = true;
                snr = device.Serial;
                return ReaderDevice.Ok;
            }
        }

        /// <summary>
        /// Selects the card with serial snr. size is its select answer, 0x08 for a 1K card.
        /// </summary>
        public static short rf_select(int icdev, uint snr, out byte size)
        {
            size = 0;
            lock (ReaderDevice.Sync)
            {
                ReaderDevice device = ReaderDevice.Find(icdev);
                if (device == null)
                {
                    return ReaderDevice.NoDevice;
                }
                if (!device.HasSerial || device.Serial != snr)
                {
                    return ReaderDevice.NoCard;
                }
                device.Selected = true;
                device.AuthenticatedSector = -1;
                size = 0x08;
                return ReaderDevice.Ok;
            }
        }

        /// <summary>
        /// Authenticates sector secnr with the key loaded for that sector and mode (0 to 2 key A,
        /// 4 to 6 key B). A wrong key fails and drops the card.
        /// </summary>
        public static short rf_authentication(int icdev, int mode, int secnr)
        {
            lock (ReaderDevice.Sync)
            {
                ReaderDevice device = ReaderDevice.Find(icdev);
                if (device == null)
                {
                    return ReaderDevice.NoDevice;
                }
                if (!ReaderDevice.IsKeyMode(mode) || !ReaderDevice.IsSector(secnr))
                {
                    return ReaderDevice.BadArgument;
                }
                if (!device.Selected)
                {
                    return ReaderDevice.NotSelected;
                }
                byte[] key = device.LoadedKey(mode, secnr);
                byte[] image = CardFile.Load();
                if (image == null || CardFile.Serial(image) != device.Serial)
                {
                    device.DropCard();
                    return ReaderDevice.NoCard;
                }
                if (key == null || !key.AsSpan().SequenceEqual(CardFile.Key(image, secnr, mode >= 4)))
                {
                    device.DropCard();
                    return ReaderDevice.AuthFailed;
                }
                device.AuthenticatedSector = secnr;
                return ReaderDevice.Ok;
            }
        }

        /// <summary>
        /// Reads block adr into the first 16 bytes of data. In a trailer, key A reads as zeros, as
        /// the card hides it.
        /// </summary>
        public static short rf_read(int icdev, int adr, byte[] data)
        {
            lock (ReaderDevice.Sync)
            {
                ReaderDevice device = ReaderDevice.Find(icdev);
                short check = Check(device, adr, data);
                if (check != ReaderDevice.Ok)
                {
                    return check;
                }
                byte[] image = CardFile.Load();
                if (image == null || CardFile.Serial(image) != device.Serial)
                {
                    device.DropCard();
                    return ReaderDevice.NoCard;
                }
                Array.Copy(image, adr * CardFile.BlockSize, data, 0, CardFile.BlockSize);
                if (CardFile.IsTrailer(adr))
                {
                    Array.Clear(data, 0, CardFile.KeySize);
                }
                return ReaderDevice.Ok;
            }
        }

        /// <summary>
        /// Writes the first 16 bytes of data to block adr. Block 0, the maker's block, cannot be
        /// written.
        /// </summary>
        public static short rf_write(int icdev, int adr, byte[] data)
        {
            lock (ReaderDevice.Sync)
            {
                ReaderDevice device = ReaderDevice.Find(icdev);
                short check = Check(device, adr, data);
                if (check != ReaderDevice.Ok)
                {
                    return check;
                }
                if (adr == 0)
                {
                    return ReaderDevice.WriteFailed;
                }
                byte[] image = CardFile.Load();
                if (image == null || CardFile.Serial(image) != device.Serial)
                {
                    device.DropCard();
                    return ReaderDevice.NoCard;
                }
                Array.Copy(data, 0, image, adr * CardFile.BlockSize, CardFile.BlockSize);
                return CardFile.Save(image) ? ReaderDevice.Ok : ReaderDevice.WriteFailed;
            }
        }

        private static short Check(ReaderDevice device, int adr, byte[] data)
        {
            if (device == null)
            {
                return ReaderDevice.NoDevice;
            }
            if (!ReaderDevice.IsBlock(adr) || data == null || data.Length < CardFile.BlockSize)
            {
                return ReaderDevice.BadArgument;
            }
            if (!device.Selected || device.AuthenticatedSector != adr / CardFile.BlocksPerSector)
            {
                return ReaderDevice.NotAuthenticated;
            }
            return ReaderDevice.Ok;
        }
    }
}
