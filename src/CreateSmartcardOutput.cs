namespace Valvavan.VscManagement
{
    /// <summary>
    /// Result of a create call, holding what the native call reports back along with the requested
    /// reader name.
    /// </summary>
    public sealed class CreateSmartcardOutput
    {
        /// <summary>
        /// Instance identifier written back by the native create call, the value DeleteSmartcard
        /// takes.
        /// </summary>
        public string VscInstanceId { get; }

        /// <summary>
        /// The name of the reader assigned to the VSC by Windows.
        /// </summary>
        public string VscName {get;}

        /// <summary>
        /// True when Windows needs a restart before the change takes effect.
        /// </summary>
        public bool RebootRequired { get; }

        public CreateSmartcardOutput(string vscInstanceId, string vscName, bool reboot)
        {
            VscInstanceId = vscInstanceId;
            VscName = vscName;
            RebootRequired = reboot;
        }
    }
}
