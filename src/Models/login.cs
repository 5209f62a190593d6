/*
 * Plain data class: an integer Id plus username, pwd, code and path strings.
 */
namespace ZendeBex.Models
{
    public class login
    {
        public int Id { get; set; }
        public string username { get; set; }
        public string pwd { get; set; }
        public string code { get; set; }
        public string path { get; set; }
    }
}
