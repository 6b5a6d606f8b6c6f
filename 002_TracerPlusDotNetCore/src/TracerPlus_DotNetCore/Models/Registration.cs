/*
 * Entity with rec_id as its [Key] primary key and three string columns: device id, operating mode
 * and registration code.
 */
using System.ComponentModel.DataAnnotations;

namespace TracerPlus_DotNetCore.Models
{
    public class Registration
    {
        [Key]
        public int rec_id { get; set; }
        public string DeviceId { get; set; }
        public string OpMode { get; set; }
        public string RegCode { get; set; }
    }
}
