/*
 * Declares the WCF service contract clients call over SOAP: registering a computer with admin
 * credentials, authenticating by a hash and nonce, and writing and amending audit log entries.
 */
using System;
using System.ServiceModel;

namespace SelbeVel
{
    [ServiceContract]
    public interface ICGLocatorAppAuthenticationService
    {
        [OperationContract]
        bool RegisterComputer(string admin, string pass, string newStationName, string identifiers);

        [OperationContract]
        bool AuthenticateUser(string hash, string nonce);

        [OperationContract]
        string AuthenticateUserGetUsername(string hash, string nonce);

        /// <summary>
        /// Returns the new entry's id, which UpdateLogWithIpInfo later takes.
        /// </summary>
        [OperationContract]
        int NewLog(String username, string srcPhone, string trgtPhone, string desc, string ip, string info, string app);

        [OperationContract]
        bool UpdateLogWithIpInfo(int id, string ip, string info);
    }
}
