/*
 * Registers stations, checks user credentials against stored rows, and writes audit records.
 * RegisterComputer first checks the admin through AuthenticateAdmin and then stores a row of type
 * "user". AuthenticateUser and AuthenticateUserGetUsername read those "user" rows back and compare
 * a SHA-256 of identifiers plus nonce with the caller's hash. NewLog inserts an audit row, and
 * UpdateLogWithIpInfo sets ip and info on the audit row with a given id. Each method builds its
 * own table adapter and turns exceptions into false, null or -1.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Security.Cryptography;
using System.Text;

namespace SelbeVel
{
    public class CGLocatorAppAuthenticationService : ICGLocatorAppAuthenticationService
    {
        /// <summary>
        /// Returns true only when the admin check passes and the insert raises no exception; the
        /// row is always stored with type "user", the type both user-authentication methods query.
        /// </summary>
        public bool RegisterComputer(string admin, string pass, string newStationName, string identifiers)
        {
            try
            {
                // An exception from the admin check counts as a rejection, so callers see the same
                // false for a wrong password and a database failure.
                if (AuthenticateAdmin(admin, pass) == false)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            var ta = new LocatorAppDBTableAdapters.AuthenticationTableAdapter();
            try
            {
                ta.RegisterComputer(newStationName, identifiers,"user");
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        public bool AuthenticateUser(string hash, string nonce)
        {
            var ta = new LocatorAppDBTableAdapters.AuthenticationTableAdapter();
            try
            {
                // Every "user" row is scanned in turn until one matches; an empty table or an
                // exception ends in false.
                var dt = ta.GetDataByType("user");
                foreach (var row in dt)
                {
                  
                    // The stored identifiers are joined with the nonce before hashing, so the
                    // caller must hash the same identifiers followed by the same nonce.
                    string hashString = ComputeSha256Hash(row.identifiers, nonce);
                    // Equals is an ordinal, case-sensitive comparison, so the caller's hash must
                    // be the 64-character lowercase hex form.
                    if (hashString.Equals(hash))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Uses the same matching as AuthenticateUser but returns the username of the first
        /// matching row; null means no match or an exception.
        /// </summary>
        public string AuthenticateUserGetUsername(string hash, string nonce)
        {
            var ta = new LocatorAppDBTableAdapters.AuthenticationTableAdapter();
            try
            {
                var dt = ta.GetDataByType("user");
                foreach (var row in dt)
                {

                    string hashString = ComputeSha256Hash(row.identifiers, nonce);
                    if (hashString.Equals(hash))
                    {
                        return row.username;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return null;
        }

     

        private bool AuthenticateAdmin(string username, string pass)
        {
            var ta = new LocatorAppDBTableAdapters.AuthenticationTableAdapter();
            try
            {
                // The count is the adapter's nullable scalar result; null or zero means no
                // matching admin, and anything above zero succeeds.
                var count = ta.AuthenticateAdmin(username, pass);
                if (count != null){
                    if((int)count > 0)
                    {
                        return true;
                    }

                }
                
            }
            catch (Exception ex)
            {
            }
            return false;
        }
        private string ComputeSha256Hash(string value,string nonce)
        {
            // Create a SHA256   
            using (SHA256 sha256Hash = SHA256.Create())
            {
                // ComputeHash - returns byte array  
                byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(value+nonce));

                // Convert byte array to a string 
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    // "x2" writes each byte as two lowercase hex digits, so the 32-byte digest
                    // becomes 64 characters, for example a byte of 10 becomes "0a".
                    builder.Append(bytes[i].ToString("x2"));
                }
                return builder.ToString();
            }
        }
        public int NewLog(String username,string srcPhone, string trgtPhone, string desc, string ip, string info, string app)
        {
            var ta = new LocatorAppDBTableAdapters.AuditTableAdapter();
            var res = 0;
            try
            {
                // The insert result is cast to decimal and narrowed to int; DateTime.Now stamps
                // the server's local time.
                res = decimal.ToInt32((decimal)ta.InsertNewRecord(srcPhone, trgtPhone, desc, DateTime.Now, ip, info, app, username));
            }
            catch (Exception ex)
            {
                // -1 tells callers that the insert threw.
                res = -1;
            }
            return res;
        }
        public bool UpdateLogWithIpInfo(int id, string ip, string info)
        {
            var ta = new LocatorAppDBTableAdapters.AuditTableAdapter();
            try
            {
                // Returns true whenever no exception is raised, which does not by itself show that
                // a row changed.
                ta.UpdateIpInfoById(ip, info, id);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }


    }

}
