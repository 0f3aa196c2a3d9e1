/*
 * A scope asset that adds only a Name to V1Model.
 */
namespace SubVersionOne.Model
{
    public class Scope : V1Model
    {
        public string Name { get; set; }
    }
}
