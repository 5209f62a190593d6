/*
 * Validation attributes declared here are applied to upload's matching properties, so price and
 * name must be given, each failing with its own message.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace ZendeBex.Models
{
    public class uploadMeta
    {
        public int Id { get; set; }
        public string path { get; set; }
        public string category { get; set; }

        [Required(ErrorMessage ="Enter Price")]
        public string price { get; set; }
        

        [Required(ErrorMessage ="Enter Name")]
        public string name { get; set; }
    }
}
