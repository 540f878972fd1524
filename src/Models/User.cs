/*
 * User entity; validation rejects a null or empty Username or Password, while Picture and AccType
 * may be left null.
 */
using System.ComponentModel.DataAnnotations;

namespace ElectroMart.Models
{
    public class User
    {
        public int Id { get; set; }
        [Required]
        public string Username { get; set; }
        [Required]
        public string Password { get; set; }
        public string Picture { get; set; }
        public string AccType { get; set; }
    }
}
