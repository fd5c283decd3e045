// Stand-in for the card reader's own state: open device handles, loaded keys and the card selected and authenticated on each.
using System.Collections.Generic;

namespace NordeRia.Service
{
    /// <summary>
    /// One open reader. A card must be requested, its serial taken by anticollision and selected
    /// before a sector can be authenticated; reads and writes need that sector authenticated.
    /// A failed authentication drops the card, as the card itself stops answering.
    /// </summary>
    internal sealed class ReaderDevice
    {
        public const short Ok = 0;
        public const short NoCard = 1;
        public const short AuthFailed = 4;
        public const short NotAuthenticated = 5;
        public const short BadArgument = 6;
        public const short WriteFailed = 7;
        public const short NotSelected = 8;
        public const short NoDevice = -1;

        /// <summary>
        /// Every call runs under this lock: the till reads and writes cards from more than one
        /// thread.
        /// </summary>
        public static readonly object Sync = new object();

        private static readonly Dictionary<int, ReaderDevice> s_open = new Dictionary<int, ReaderDevice>();
        private static int s_lastHandle;

        private readonly Dictionary<int, byte[]> m_keys = new Dictionary<int, byte[]>();

        public bool Requested { get; set; }

        public bool HasSerial { get; set; }

        public bool Selected { get; set; }

        public uint Serial { get; set; }

        /// <summary>
        /// The authenticated sector, or -1.
        /// </summary>
        public int AuthenticatedSector { get; set; } = -1;

        public static int Open()
        {
            s_lastHandle++;
            s_open[s_lastHandle] = new ReaderDevice();
            return s_lastHandle;
        }

        public static bool Close(int handle)
        {
            return s_open.Remove(handle);
        }

        public static ReaderDevice Find(int handle)
        {
            ReaderDevice device;
            return s_open.TryGetValue(handle, out device) ? device : null;
        }

        /// <summary>
        /// Key modes 0 to 2 are key A, 4 to 6 key B (three key sets each).
        /// </summary>
        public static bool IsKeyMode(int mode)
        {
            return (mode >= 0 && mode <= 2) || (mode >= 4 && mode <= 6);
        }

        public static bool IsSector(int sector)
        {
            return sector >= 0 && sector < CardFile.Sectors;
        }

        public static bool IsBlock(int block)
        {
            return block >= 0 && block < CardFile.Sectors * CardFile.BlocksPerSector;
        }

        public void LoadKey(int mode, int sector, byte[] key)
        {
            m_keys[mode * CardFile.Sectors + sector] = key;
        }

        public byte[] LoadedKey(int mode, int sector)
        {
            byte[] key;
            return m_keys.TryGetValue(mode * CardFile.Sectors + sector, out key) ? key : null;
        }

        /// <summary>
        /// The card leaves the field: it must be requested and selected again.
        /// </summary>
        public void DropCard()
        {
            Requested = false;
            HasSerial = false;
            Selected = false;
            AuthenticatedSector = -1;
        }
    }
}
