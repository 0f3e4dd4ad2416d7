namespace Valvavan.VscManagement
{
    /// <summary>
    /// A virtual smart card reader as reported by the system.
    /// </summary>
    public interface IVirtualSmartcard
    {
        /// <summary>
        /// Example: "SWD\SMARTCARDREADER\VSC_192.168.2.4_B"
        /// </summary>
        string DeviceId { get; }

        /// <summary>
        /// Example: "Valvavan Virtual Smart Card Man", "SmartcardLogon".
        /// </summary>
        string DisplayName { get;  }

        /// <summary>
        /// Example: "Microsoft Virtual Smart Card 0".
        /// </summary>
        string ReaderName { get; }
    }
}
