using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Valvavan.VscManagement.Example
{
    /// <summary>
    /// Creates a card with the name given (and the PUK, when a second argument is given), lists the
    /// cards, deletes the card it made and lists them again.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            IVscManager manager = new VscManager();
            var adminKey = Enumerable.Range(1, 24).Select(i => (byte)i).ToArray();
            var pin = Encoding.ASCII.GetBytes("12345678");

            var created = args.Length > 1
                ? await manager.CreateSmartcard(args[0], adminKey, pin, Encoding.ASCII.GetBytes(args[1]))
                : await manager.CreateSmartcard(args[0], adminKey, pin);
            Console.WriteLine($"Created: VscInstanceId={created.VscInstanceId} VscName={created.VscName} RebootRequired={created.RebootRequired}");
            PrintList(manager);

            var deleted = await manager.DeleteSmartcard(created.VscInstanceId);
            Console.WriteLine($"Deleted: RebootRequired={deleted.RebootRequired}");
            PrintList(manager);
        }

        private static void PrintList(IVscManager manager)
        {
            var list = manager.GetVscList().ToList();
            Console.WriteLine($"{list.Count} virtual smart card(s):");
            foreach (var vsc in list)
                Console.WriteLine($"  {vsc.DeviceId}  {vsc.DisplayName}  ({vsc.ReaderName})");
        }
    }
}
