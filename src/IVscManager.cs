using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valvavan.VscManagement
{
    /// <summary>
    /// Creates, deletes and lists virtual smart cards. Create and delete run the native call on a
    /// thread pool thread.
    /// </summary>
    public interface IVscManager
    {
        /// <summary>
        /// Creates a VSC named "vscName" having "adminKey" as an "Administrators" key.
        /// </summary>
        /// <param name="vscName">Up to 94 Unicode characters. Example: "Valvavan Saint-Petersburg", "SmartcardLogon", "Example VSC 1", etc.</param>
        /// <param name="adminKey">Smartcard admin key, 24 bytes</param>
        /// <param name="pin">Initial PIN code</param>
        Task<CreateSmartcardOutput> CreateSmartcard(string vscName, byte[] adminKey, byte[] pin);

        /// <summary>
        /// Creates a VSC named "vscName" having "adminKey" as an "Administrators" key.
        /// </summary>
        /// <param name="vscName">Up to 94 Unicode characters. Example: "Valvavan Saint-Petersburg", "SmartcardLogon", "Example VSC 1", etc.</param>
        /// <param name="adminKey">Smartcard admin key, 24 bytes</param>
        /// <param name="pin">Initial PIN code</param>
        Task<CreateSmartcardOutput> CreateSmartcard(string vscName, byte[] adminKey, byte[] pin, byte[] puk);

        /// <param name="vscInstanceId">Virtual smartcard unique identifier. Example: VSC_192.168.2.4_B.</param>
        Task<DeleteSmartcardOutput> DeleteSmartcard(string vscInstanceId);

        /// <summary>
        /// List of currently running virtual smartcards. 
        /// </summary>
        IEnumerable<IVirtualSmartcard> GetVscList();
    }
}
