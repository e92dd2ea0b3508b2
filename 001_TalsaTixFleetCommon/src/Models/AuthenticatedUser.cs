/*
 * Holds a user's first name, last name and email address.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class AuthenticatedUser
    {
        public string Name { get; set; }
        public string Lastname { get; set; }
        public string Email { get; set; }
    }
}
