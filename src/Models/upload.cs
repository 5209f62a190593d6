/*
 * Entity for an uploaded item. MetadataType makes the validation attributes on uploadMeta apply to
 * the same-named properties here.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace ZendeBex.Models
{
    [MetadataType(typeof(uploadMeta))]
    public class upload
    {
        public int Id { get; set; }
        public string path { get; set; }
        public string category { get; set; }
        public string price { get; set; }
        public string name { get; set; }
    }
}
