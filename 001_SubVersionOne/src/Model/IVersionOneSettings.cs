/*
 * Describes the endpoint and sign-in values that repository calls take to reach V1.
 */
namespace SubVersionOne.Model
{
    public interface IVersionOneSettings
    {
        string Endpoint { get; set; }
        string Username { get; set; }
        string Password { get; set; }
    }
}
