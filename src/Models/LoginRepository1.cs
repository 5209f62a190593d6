/*
 * Implements IAccount1 on the database through Entity Framework, opening and disposing a new
 * Database1Entities1 in every method, so no tracked state carries over between calls. Passwords
 * are hashed with the ASP.NET Crypto helper when saved or reset and checked with its verifier at
 * login. Single-row lookups use First, so a missing row raises InvalidOperationException rather
 * than returning null. Returned entities and lists outlive their context and are no longer
 * tracked.
 */
using ZendeBex.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Helpers;
using System.Linq;

namespace ZendeBex.Models
{
    public class LoginRepository1 : IAccount1
    {
        public void SaveLogin(login l)
        {

            using (var Db = new Database1Entities1())
            {

                // The caller's object is changed in place, so after this call l.pwd holds the
                // hash, not the typed password.
                l.pwd = Crypto.HashPassword(l.pwd);
                Db.logins.Add(l);

                Db.SaveChanges();
            }
        }


        public void deleteUser(string username)
        {
            using (var Db = new Database1Entities1())
            {
                // First throws if no login has this username.
                var lg = (from l in Db.logins where l.username.Equals(username) select l).First();

                Db.logins.Attach(lg);
                Db.logins.Remove(lg);
                Db.SaveChanges();
            }
        }

        public List<login> getUserList()
        {
            using (var db = new Database1Entities1())
            {
                // Rows with Id 2 and 4 are always left out of the list.
                List<login> logins = (from u in db.logins
                                        where u.Id != 2 && u.Id != 4
                                        select u).ToList();

                return logins;
            }
        }

        public void SaveUpload(upload u)
        {
            using (var db = new Database1Entities1())
            {
                db.uploads.Add(u);
                db.SaveChanges();
            }
        }

        public void SaveChange()
        {
            using (var Db = new Database1Entities1())
            {
                Db.SaveChanges();
            }
        }

        public login getUserFromPwd(string username, string pwd)
        {
            using (var Db = new Database1Entities1())
            {
                // ToList runs the username query in SQL first, because VerifyHashedPassword cannot
                // be translated to SQL. The hash check then runs in memory over those rows, and
                // First throws if none verifies.
                var l = (from b in Db.logins where b.username.Equals(username) select b).ToList().First(b => Crypto.VerifyHashedPassword(b.pwd, pwd));

                return l;
            }
        }

        public void deleteUpload(string name, string category)
        {
            using (var Db = new Database1Entities1())
            {
                var u = (from i in Db.uploads where i.name.Equals(name) && i.category.Equals(category) select i).First();

                Db.uploads.Attach(u);
                Db.uploads.Remove(u);
                Db.SaveChanges();
            }
        }

        public List<cart> getListFromCart(string username)

        {

            using (var db = new Database1Entities1())
            {
                // Returns an empty list, not null, when the user has no cart rows.
                var c = (from i in db.carts where i.username.Equals(username) select i).ToList();


                return c;
            }

        }

        public upload getUpload(string itemName)
        {
            using (var Db = new Database1Entities1())
            {

                var u = (from i in Db.uploads where i.name.Equals(itemName) select i).First();

                return u;
            }
        }

        public login getUser(string username)
        {
            using (var Db = new Database1Entities1())
            {
                var l = (from b in Db.logins where b.username.Equals(username) select b).First();

                return l;
            }
        }

        public string resetPassword(string username, string code)

        {
            using (var Db = new Database1Entities1())
            {
                var l = (from b in Db.logins where b.username.Equals(username) && b.code.Equals(code) select b).First();
                // Format "N" gives 32 hex digits with no hyphens, so a Guid such as 3f2a9c1b-...
                // yields the 8-character password "3f2a9c1b".
                string pwd = Guid.NewGuid().ToString("N").Substring(0, 8);
                l.pwd = Crypto.HashPassword(pwd);

                // l is tracked by this same context, so only the changed pwd column is written.
                Db.SaveChanges();
                return pwd;

            }
        }

        public void AddToCart(cart c)
        {
            using (var Db = new Database1Entities1())
            {
                Db.carts.Add(c);
                Db.SaveChanges();
            }

        }

        public List<upload> getUploadList()
        {
            using (var db = new Database1Entities1())
            {
                List<upload> uploads = (from u in db.uploads
                                        select u).ToList();

                return uploads;
            }
        }

        public cart getCart(string itemName)
        {
            using (var db = new Database1Entities1())
            {
                // Matches on item name alone, so with several users' carts holding the same item,
                // whichever row comes first is returned.
                var c = (from i in db.carts where i.itemName.Equals(itemName) select i).First();

                return c;
            }
        }
    }
}
