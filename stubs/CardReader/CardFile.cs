// Stand-in for the card in the reader's field: one 1K contactless card (16 sectors x 4 blocks x 16 bytes) kept in a file.
using System;
using System.IO;

namespace NordeRia.Service
{
    /// <summary>
    /// The file holds the card's 64 blocks in order, 1024 bytes, as the card stores them: block 0
    /// begins with the 4-byte serial (low byte first) and its check byte; the last block of each
    /// sector is its trailer: key A (6 bytes), access bits (4), key B (6). The path is the
    /// environment variable NORDERIA_CARD_FILE, else card.dat in the current directory. No file
    /// means a blank card: every key FF FF FF FF FF FF, the usual delivery access bits, data
    /// blocks zero; the file is written at the first change.
    /// </summary>
    internal static class CardFile
    {
        public const int Sectors = 16;
        public const int BlocksPerSector = 4;
        public const int BlockSize = 16;
        public const int Size = Sectors * BlocksPerSector * BlockSize;
        public const int KeySize = 6;

        /// <summary>
        /// The serial a blank card is given.
        /// </summary>
        private static readonly byte[] BlankSerial = { 0x4D, 0x3C, 0x2B, 0x1A };

        /// <summary>
        /// FF 07 80 69: data blocks and trailer open to key A, as cards are delivered.
        /// </summary>
        private static readonly byte[] BlankAccessBits = { 0xFF, 0x07, 0x80, 0x69 };

        public static string PathName
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("NORDERIA_CARD_FILE");
                return string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "card.dat") : path;
            }
        }

        /// <summary>
        /// The card's bytes, or null when the file is not a card image (wrong length, unreadable):
        /// then no card answers.
        /// </summary>
        public static byte[] Load()
        {
            string path = PathName;
            if (!File.Exists(path))
            {
                return Blank();
            }
            try
            {
                byte[] image = File.ReadAllBytes(path);
                return image.Length == Size ? image : null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        public static bool Save(byte[] image)
        {
            string path = PathName;
            string temp = path + ".tmp";
            try
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(path));
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(temp, image);
                File.Move(temp, path, true);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public static uint Serial(byte[] image)
        {
            return BitConverter.ToUInt32(image, 0);
        }

        public static int TrailerBlock(int sector)
        {
            return sector * BlocksPerSector + BlocksPerSector - 1;
        }

        public static bool IsTrailer(int block)
        {
            return block % BlocksPerSector == BlocksPerSector - 1;
        }

        /// <summary>
        /// Key A (keyB false) or key B of a sector, from its trailer.
        /// </summary>
        public static byte[] Key(byte[] image, int sector, bool keyB)
        {
            byte[] key = new byte[KeySize];
            int offset = TrailerBlock(sector) * BlockSize + (keyB ? 10 : 0);
            Array.Copy(image, offset, key, 0, KeySize);
            return key;
        }

        /// <summary>
        /// Access bytes 6 to 8 of a trailer from the access condition of each block. Each
        /// condition is 0 to 7, its bits C1 C2 C3 from high to low, as in the card's table of
        /// access conditions; byte 9 is the free user byte.
        /// </summary>
        public static byte[] AccessBits(int b0, int b1, int b2, int b3, int bk)
        {
            int[] conditions = { b0, b1, b2, b3 };
            int c1 = 0, c2 = 0, c3 = 0;
            for (int block = 0; block < BlocksPerSector; block++)
            {
                c1 |= ((conditions[block] >> 2) & 1) << block;
                c2 |= ((conditions[block] >> 1) & 1) << block;
                c3 |= (conditions[block] & 1) << block;
            }
            return new byte[]
            {
                (byte)(((~c2 & 0x0F) << 4) | (~c1 & 0x0F)),
                (byte)((c1 << 4) | (~c3 & 0x0F)),
                (byte)((c3 << 4) | c2),
                (byte)bk
            };
        }

        private static byte[] Blank()
        {
            byte[] image = new byte[Size];
            Array.Copy(BlankSerial, 0, image, 0, BlankSerial.Length);
            image[4] = (byte)(BlankSerial[0] ^ BlankSerial[1] ^ BlankSerial[2] ^ BlankSerial[3]);
            image[5] = 0x08;
            image[6] = 0x04;
            image[7] = 0x00;
            for (int sector = 0; sector < Sectors; sector++)
            {
                int offset = TrailerBlock(sector) * BlockSize;
                for (int i = 0; i < KeySize; i++)
                {
                    image[offset + i] = 0xFF;
                    image[offset + 10 + i] = 0xFF;
                }
                Array.Copy(BlankAccessBits, 0, image, offset + KeySize, BlankAccessBits.Length);
            }
            return image;
        }
    }
}
