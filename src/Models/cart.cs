/*
 * Plain data class: an integer Id plus username, itemName and category strings.
 */
namespace ZendeBex.Models
{
    public class cart
    {
        public int Id { get; set; }
        public string username { get; set; }
        public string itemName { get; set; }
        public string category { get; set; }
    }
}
