/*
 * Carries the flag from a virtual smart card deletion that tells the caller whether a reboot is
 * required.
 */
namespace Valvavan.VscManagement
{
    public sealed class DeleteSmartcardOutput
    {
        public bool RebootRequired { get; }

        public DeleteSmartcardOutput(bool reboot)
        {
            RebootRequired = reboot;
        }
    }
}
