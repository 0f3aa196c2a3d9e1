/*
 * A VersionOne member asset, adding username, name and email to V1Model.
 */
namespace SubVersionOne.Model
{
    public class Member : V1Model
    {
        public string Username { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }
    }
}
