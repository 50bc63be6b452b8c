/*
 * Plain contact record of name, username, camera, phone, email and preschool, all strings with no
 * behavior.
 */
namespace DALDAREX.Viewer.Common.Features.ScreenShield
{
    public class ScreenShieldContract
    {
        public string Name { get; set; }
        public string Username { get; set; }
        public string Camera { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Preschool { get; set; }
    }
}
