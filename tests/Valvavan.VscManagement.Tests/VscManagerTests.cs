/*
 * Tests VscManager's create, delete and list operations against the device list file in the temp
 * folder, which GetVscList reads through ManagementObjectSearcher. The constructor and Dispose
 * both delete that file, so each test starts with no readers and leaves none behind. The create
 * and delete tests check the returned IDs and then the list. The list tests write device lines
 * directly to show which readers are kept or dropped.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Valvavan.VscManagement.Tests
{
    /// <summary>
    /// Runs the jobs through VscManager on the device list that both stand-ins share. All tests are
    /// in this one class, so that xunit runs them one at a time on that file, and none leaves it behind.
    /// </summary>
    public class VscManagerTests : IDisposable
    {
        /// <summary>
        /// Must match the path in ManagementObjectSearcher.Get, so that what these tests write or
        /// delete is what GetVscList reads.
        /// </summary>
        private static readonly string DevicesPath = Path.Combine(Path.GetTempPath(), "vscm-devices.txt");
        /// <summary>
        /// A 24-byte admin key holding the bytes 1 through 24, as in the example program.
        /// </summary>
        private static readonly byte[] AdminKey = Enumerable.Range(1, 24).Select(i => (byte)i).ToArray();
        private static readonly byte[] Pin = Encoding.ASCII.GetBytes("12345678");

        private readonly VscManager manager = new VscManager();

        public VscManagerTests()
        {
            // File.Delete does not throw when the file is absent, so this also clears a list left
            // by an earlier failed run.
            File.Delete(DevicesPath);
        }

        public void Dispose()
        {
            File.Delete(DevicesPath);
        }

        [Fact]
        public async Task CreateSmartcardWithoutPukIsListed()
        {
            var output = await manager.CreateSmartcard("Example VSC 1", AdminKey, Pin);

            // On an empty list the first card gets instance 0000.
            Assert.Equal(@"ROOT\SMARTCARDREADER\0000", output.VscInstanceId);
            Assert.Equal("Example VSC 1", output.VscName);
            Assert.False(output.RebootRequired);
            var vsc = Assert.Single(manager.GetVscList());
            // The reader name is expected to end in the instance number, so 0000 gives 0.
            Assert.Equal((output.VscInstanceId, "Example VSC 1", "Microsoft Virtual Smart Card 0"), (vsc.DeviceId, vsc.DisplayName, vsc.ReaderName));
        }

        [Fact]
        public async Task CreateSmartcardWithPukTakesNextFreeId()
        {
            await manager.CreateSmartcard("First", AdminKey, Pin);
            var output = await manager.CreateSmartcard("Second", AdminKey, Pin, Encoding.ASCII.GetBytes("87654321"));

            // 0000 is already taken by "First", so the next free ID is 0001.
            Assert.Equal(@"ROOT\SMARTCARDREADER\0001", output.VscInstanceId);
            Assert.Equal(new[] { "First", "Second" }, manager.GetVscList().Select(vsc => vsc.DisplayName));
        }

        [Fact]
        public async Task DeleteSmartcardRemovesOnlyThatCard()
        {
            var first = await manager.CreateSmartcard("First", AdminKey, Pin);
            var second = await manager.CreateSmartcard("Second", AdminKey, Pin);

            var output = await manager.DeleteSmartcard(first.VscInstanceId);

            Assert.False(output.RebootRequired);
            Assert.Equal(second.VscInstanceId, Assert.Single(manager.GetVscList()).DeviceId);
        }

        [Fact]
        public void GetVscListListsPresentMicrosoftVirtualSmartcards()
        {
            // Five tab-separated fields: device ID, name, description, manufacturer and present.
            File.WriteAllText(DevicesPath, "SWD\\SMARTCARDREADER\\VSC_3\tSmartcardLogon\tMicrosoft Virtual Smart Card\tMicrosoft\tTrue\n");

            var vsc = Assert.Single(manager.GetVscList());

            Assert.Equal((@"SWD\SMARTCARDREADER\VSC_3", "SmartcardLogon", "Microsoft Virtual Smart Card 3"), (vsc.DeviceId, vsc.DisplayName, vsc.ReaderName));
        }

        /// <summary>
        /// Each line changes one field of the kept line above: not present, another manufacturer,
        /// another description, a blank name, or the ID suffix 000A.
        /// </summary>
        [Theory]
        [InlineData("ROOT\\SMARTCARDREADER\\0000\tCard\tMicrosoft Virtual Smart Card\tMicrosoft\tFalse")]
        [InlineData("ROOT\\SMARTCARDREADER\\0000\tCard\tMicrosoft Virtual Smart Card\tContoso\tTrue")]
        [InlineData("ROOT\\SMARTCARDREADER\\0000\tCard\tUSB Smart Card reader\tMicrosoft\tTrue")]
        [InlineData("ROOT\\SMARTCARDREADER\\0000\t \tMicrosoft Virtual Smart Card\tMicrosoft\tTrue")]
        [InlineData("ROOT\\SMARTCARDREADER\\000A\tCard\tMicrosoft Virtual Smart Card\tMicrosoft\tTrue")]
        public void GetVscListLeavesOutReader(string line)
        {
            File.WriteAllText(DevicesPath, line + "\n");

            Assert.Empty(manager.GetVscList());
        }

        [Fact]
        public void GetVscListWithoutDeviceListIsEmpty()
        {
            // With no file, Get returns an empty collection.
            Assert.Empty(manager.GetVscList());
        }
    }
}
