/*
 * TaskStatus takes every member from StoryStatus and adds nothing.
 */
namespace SubVersionOne.Model
{
    public class TaskStatus : StoryStatus
    {
    }
}
