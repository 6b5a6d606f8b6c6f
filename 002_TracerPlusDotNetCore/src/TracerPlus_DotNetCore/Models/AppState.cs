/*
 * Holds one named string value for a field index and a session index, keyed by an integer rec_id.
 */
using System.ComponentModel.DataAnnotations;

namespace TracerPlus_DotNetCore.Models
{
    public class AppState
    {
        [Key]
        public int rec_id { get; set; }
        public string fieldindex { get; set; }
        public string sessionindex { get; set; }
        public string value { get; set; }
        public string variable { get; set; }
    }
}
