/*
 * Entity with rec_id as its [Key] primary key and string columns for password, session mask and
 * user name.
 */
using System.ComponentModel.DataAnnotations;

namespace TracerPlus_DotNetCore.Models
{
    public class Users
    {
        [Key]
        public int rec_id { get; set; }
        public string password { get; set; }
        public string sessionmask { get; set; }
        public string username { get; set; }
    }
}
