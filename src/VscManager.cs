/*
 * Runs each native create and delete call on a thread-pool task and wraps the reboot flag and
 * instance id it returns. Lists cards by reading the smart card reader devices from WMI and
 * keeping only those that look like present Microsoft virtual smart cards.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valvavan.VscManagement
{
    public sealed class VscManager : IVscManager
    {
        public Task<CreateSmartcardOutput> CreateSmartcard(string vscName, byte[] adminKey, byte[] pin)
        {
            // Passing a null PUK leads to a PUK size of 0 in the native call.
            return CreateSmartcard(vscName, adminKey, pin, null);
        }

        public Task<CreateSmartcardOutput> CreateSmartcard(string vscName, byte[] adminKey, byte[] pin, byte[] puk)
        {
            return Task.Run(() =>
            {
                // The native call is always told the admin key is 24 bytes, whatever the array's
                // length, so callers pass a 24-byte key.
                int adminKeySize = 24;

                // The native call writes the instance identifier back through this string by
                // reference, so it starts with room for 32 characters.
                var vscInstanceId = new string('\0', 32);
                bool rebootRequired = false;

                // A null pin throws here, and the exception surfaces through the returned task.
                UnmanagedScmWrapper.CreateSmartcard(
                    vscName,
                    adminKey,
                    adminKeySize,
                    puk,
                    puk?.Length ?? 0,
                    pin,
                    pin.Length,
                    ref vscInstanceId,
                    ref rebootRequired);

                // The instance id keeps whatever text the native call wrote back.
                return new CreateSmartcardOutput(vscInstanceId, vscName, rebootRequired);
            });
        }

        public Task<DeleteSmartcardOutput> DeleteSmartcard(string vscInstanceId)
        {
            return Task.Run(() =>
            {
                bool rebootRequired = false;

                // The reboot flag stays false unless the native call sets it.
                UnmanagedScmWrapper.DeleteSmartcard(vscInstanceId, ref rebootRequired);
                return new DeleteSmartcardOutput(rebootRequired);
            });
        }

        public IEnumerable<IVirtualSmartcard> GetVscList()
        {
            var list = new List<IVirtualSmartcard>();

            // The WMI query completes before the loop starts, so this method runs synchronously.
            var wmiObjs = WmiHelpers.WmiGetScReaderList();

            foreach (var wmiObj in wmiObjs)
            {
                // If reading an entry throws, that entry is skipped. This includes a missing key,
                // a null Description and a device id rejected by the VirtualSmartcard constructor.
                try
                {
                    var dictionary = WmiHelpers.PDCToDictionary(wmiObj.Properties);

                    var name = dictionary["Name"] as string;
                    var deviceId = dictionary["DeviceID"] as string;
                    var description = dictionary["Description"] as string;
                    var manufacturer = dictionary["Manufacturer"] as string;
                    var present = dictionary["Present"] as bool?;

                    // A missing or non-boolean Present value becomes null and excludes the device.
                    if (present != null && present.Value &&
                        description.StartsWith("Microsoft Virtual Smart Card") &&
                        manufacturer == "Microsoft" &&
                        !string.IsNullOrWhiteSpace(name) && !string.IsNullOrWhiteSpace(deviceId))
                    {
                        var vsc = new VirtualSmartcard(name, deviceId);
                        list.Add(vsc);
                    }
                }
                catch (Exception)
                { }
            }

            return list;
        }
    }
}
