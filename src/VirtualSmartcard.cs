/*
 * Builds a card record from a display name and a device id, and derives the reader name from the
 * id's final character.
 */
using System;
using System.Linq;

namespace Valvavan.VscManagement
{
    public sealed class VirtualSmartcard : IVirtualSmartcard
    {
        public string DisplayName { get; }

        /// <summary>
        /// Microsoft Virtual Smart Card X
        /// </summary>
        public string ReaderName { get; }
        public string DeviceId { get; }

        internal VirtualSmartcard(string displayName, string deviceId)
        {
            // A null id makes Last throw ArgumentNullException, and an empty id makes it throw
            // InvalidOperationException. Any id whose last character is not a digit is rejected
            // here.
            if (!Char.IsDigit(deviceId.Last()))
                throw new ArgumentException("deviceId is invalid");

            DisplayName = displayName;
            DeviceId = deviceId;
            // For example, a device id ending in "0" gives "Microsoft Virtual Smart Card 0".
            ReaderName = $"Microsoft Virtual Smart Card {DeviceId.Last()}";
        }
    }
}
