/*
 * Contract for storing and querying users, uploaded items and cart entries, which LoginRepository1
 * implements with its own context per call.
 */
using ZendeBex.Models;
using System.Collections.Generic;
using System.Web;

namespace ZendeBex.Models
{
    public interface IAccount1
    {
        void SaveLogin(login l);
        void SaveUpload(upload u);
        void SaveChange();

        login getUser(string username);
        upload getUpload(string itemName);

        /// <summary>
        /// Returns the new plain-text password for the user whose username and code both match.
        /// </summary>
        string resetPassword(string username, string code);
        void deleteUser(string username);
        List<login> getUserList();

        void deleteUpload(string name,string category);
        /// <summary>
        /// Matches pwd against the stored hash rather than comparing plain text.
        /// </summary>
        login getUserFromPwd(string username, string pwd);

        List<cart> getListFromCart(string username);
        void AddToCart(cart c);

        List<upload> getUploadList();
        cart getCart(string itemName);
    }
}
