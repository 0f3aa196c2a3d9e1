namespace SubVersionOne.Model
{
    /// <summary>
    /// Status is the timebox state code, for example "ACTV"; Owner is a member's username.
    /// </summary>
    public class StoryFilter
    {
        public string Status { get; set; }

        public string Owner { get; set; }
    }
}
