using System.Collections.Generic;
using SubVersionOne.Model;

namespace SubVersionOne.Repository
{
    /// <summary>
    /// Read and update access to a V1 system. The interface holds no settings of its own. Every
    /// method takes them as its first argument, so callers supply the endpoint and credentials on
    /// each call and may switch them between calls. The update methods report their outcome only as
    /// a bool. The three list methods return the status and state values that exist in the system,
    /// which a caller can look up before choosing a status to update to.
    /// </summary>
    public interface IVersionOneRepository
    {
        /// <summary>
        /// Get the member in V1 system based on user name.
        /// </summary>
        /// <param name="settings">The V1 settings.</param>
        /// <param name="username">The user name of the member.</param>
        /// <returns></returns>
        Member GetMember(IVersionOneSettings settings, string username);

        /// <summary>
        /// Gets the list of stories assigned to the member.
        /// </summary>
        /// <param name="settings">The V1 settings.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        IEnumerable<Story> GetStories(IVersionOneSettings settings, StoryFilter filter);

        /// <summary>
        /// Checks if the Story exists in the system.
        /// </summary>
        /// <param name="settings">The V1 settings.</param>
        /// <param name="story">The story.</param>
        /// <returns></returns>
        bool StoryExists(IVersionOneSettings settings, Story story);

        /// <summary>
        /// Check if the task already exists.
        /// </summary>
        /// <param name="settings">The V1 settings.</param>
        /// <param name="task">The task.</param>
        /// <returns></returns>
        bool TaskExists(IVersionOneSettings settings, Task task);

        /// <summary>
        /// Gets the story.
        /// </summary>
        /// <param name="settings">The V1 settings.</param>
        /// <param name="story">The story.</param>
        /// <returns></returns>
        Story GetStory(IVersionOneSettings settings, Story story);

        /// <summary>
        /// Gets the task.
        /// </summary>
        /// <param name="settings">The V1 settings.</param>
        /// <param name="task">The task.</param>
        /// <returns></returns>
        Task GetTask(IVersionOneSettings settings, Task task);

        /// <summary>
        /// Update the story status.
        /// </summary>
        /// <param name="settings">The V1 settings.</param>
        /// <param name="status">The status.</param>
        /// <param name="story">The story.</param>
        /// <returns></returns>
        bool UpdateStoryStatus(IVersionOneSettings settings, StoryStatus status, Story story);

        /// <summary>
        /// Update the task status.
        /// </summary>
        /// <param name="settings">The V1 settings.</param>
        /// <param name="status">The status.</param>
        /// <param name="task">The task.</param>
        /// <returns></returns>
        bool UpdateTaskStatus(IVersionOneSettings settings, TaskStatus status, Task task);

        /// <summary>
        /// Gets a list of story (workitems) statuses.
        /// </summary>
        /// <param name="settings">The V1 settings.</param>
        /// <returns></returns>
        IEnumerable<StoryStatus> GetStoryStatus(IVersionOneSettings settings);

        /// <summary>
        /// Gets a list of task statuses.
        /// </summary>
        /// <param name="settings">The V1 settings.</param>
        /// <returns></returns>
        IEnumerable<TaskStatus> GetTaskStatus(IVersionOneSettings settings);

        /// <summary>
        /// Gets a list of story states.
        /// </summary>
        /// <param name="settings">The V1 settings.</param>
        /// <returns></returns>
        IEnumerable<State> GetStates(IVersionOneSettings settings);
    }
}
