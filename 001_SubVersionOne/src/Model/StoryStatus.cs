/*
 * A story status asset that adds only a Name to V1Model.
 */
namespace SubVersionOne.Model
{
    public class StoryStatus : V1Model
    {
        public string Name { get; set; }
    }
}
