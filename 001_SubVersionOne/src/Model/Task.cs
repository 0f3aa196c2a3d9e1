/*
 * Task takes every member from Story and adds nothing of its own.
 */
namespace SubVersionOne.Model
{
    public class Task : Story
    {
    }
}
