/*
 * Reads and updates VersionOne assets through V1Client. Each method opens its own client from the
 * settings' URL and credentials, fills one of the templates below, and returns the results or the
 * first match. Lookups for a single member, story or task return null when nothing matches, and
 * the Exists methods test for that null. Status changes send a small XML relation update to the
 * asset's data URL instead of the query URL.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SubVersionOne.Model;

namespace SubVersionOne.Repository
{
    public class VersionOneRepository : IVersionOneRepository
    {
        #region Queries

        /// <summary>
        /// Query templates have {0} and {1} filled by string.Format: the raw values passed in, or
        /// as quoted strings for the "with" values that the filters name.
        /// </summary>
        private const string MemberQuery =
@"
from: Member
filter:
  - Username=$Username
with:
  $Username: {0}
select:
  - Username
  - Name
  - Email
";

        /// <summary>
        /// Templates may contain no braces other than {0} and {1}, because string.Format would read
        /// any others as format items and throw.
        /// </summary>
        private const string StoryQuery =
          @"
from: Story
select:
    - Name
    - Number
    - from: Status
      select:
         - Name
    - from: Scope
      select:
            - Name
    - Timebox
    - from: Children
      select:
        - Name
        - Number
 
filter:
    - Timebox.State.Code=$Status;Owners.Username=$Owner
with:
    $Status: {0}
    $Owner: {1}
";

        /// <summary>
        /// Here {0} sits inside single quotes in the template, and callers insert the number raw
        /// rather than JSON-quoted.
        /// </summary>
        private const string StorySelectQuery =
            @"
from: Story
filter:
    - Number='{0}'
select:
    - Number
";

        private const string TaskSelectQuery =
           @"
from: Task
filter:
    - Number='{0}'
select:
    - Name
    - Number
";

        /// <summary>
        /// The status and state templates take no parameters, so they are sent without
        /// string.Format.
        /// </summary>
        private const string StoryStatusQuery =
@"
from: StoryStatus
select: 
    - Name
";
        private const string TaskStatusQuery =
@"
from: TaskStatus
select: 
    - Name
";

        /// <summary>
        /// If status.Id is "133", the idref becomes "StoryStatus:133", which rebuilds the full
        /// reference from the short Id.
        /// </summary>
        private const string UpdateStoryXML =
@"<Asset><Relation name=""Status"" act=""set""><Asset idref=""StoryStatus:{0}"" /></Relation></Asset>";

        private const string UpdateTaskXML =
@"<Asset><Relation name=""Status"" act=""set""><Asset idref=""TaskStatus:{0}"" /></Relation></Asset>";

        private const string StateQuery =
@"
from: State
select:
    - AssetType
    - Code";

        #endregion

        #region Methods

        public Member GetMember(IVersionOneSettings settings, string username)
        {
            using (var client = new V1Client(UrlFactory.Query(settings), settings.Username, settings.Password))
            {
                // JsonConvert.ToString wraps the name in double quotes and escapes any quotes
                // inside it, so jdoe is sent as "jdoe".
                var res = client.Enumerate<Member>(string.Format(MemberQuery, JsonConvert.ToString(username)));
                return res.FirstOrDefault();
            }
        }

        public IEnumerable<Story> GetStories(IVersionOneSettings settings, StoryFilter filter)
        {
            using (var client = new V1Client(UrlFactory.Query(settings), settings.Username, settings.Password))
            {
               
                // Status and owner are quoted the same way as the member name, matching the
                // with-values the filter names.
                var res = client.Enumerate<Story>(string.Format(StoryQuery, JsonConvert.ToString(filter.Status), JsonConvert.ToString(filter.Owner)));
                return res;
             
            }
        }

        public bool StoryExists(IVersionOneSettings settings, Story story)
        {
            return GetStory(settings, story) != null;

        }

        public bool TaskExists(IVersionOneSettings settings, Model.Task task)
        {
            return GetTask(settings, task) != null;

        }

        public bool UpdateStoryStatus(IVersionOneSettings settings, StoryStatus status, Story story)
        {
            // The URL names the single asset by type "Story" and story.Id, so the update applies
            // only to that story.
            using (var client = new V1Client(UrlFactory.Data(settings, "Story", story.Id), settings.Username, settings.Password))
            {
                client.Update(string.Format(UpdateStoryXML, status.Id));

                // Returns true once Update returns; no result from Update is checked.
                return true;
            }
        }

        public bool UpdateTaskStatus(IVersionOneSettings settings, TaskStatus status, Model.Task task)
        {
            using (var client = new V1Client(UrlFactory.Data(settings, "Task", task.Id), settings.Username, settings.Password))
            {
                client.Update(string.Format(UpdateTaskXML, status.Id));

                return true;
            }
        }


        public Model.Story GetStory(IVersionOneSettings settings, Story story)
        {
            using (var client = new V1Client(UrlFactory.Query(settings), settings.Username,
                settings.Password))
            {
                // Only the story's Number is used for the match, so any other fields on the passed
                // story don't affect the lookup.
                var s = client.Enumerate<Story>(string.Format(StorySelectQuery, story.Number));
                return s.FirstOrDefault();
            }
        }
        public Model.Task GetTask(IVersionOneSettings settings, Model.Task task)
        {
            using (var client = new V1Client(UrlFactory.Query(settings), settings.Username,
                settings.Password))
            {
                // Matches by task Number alone and returns the first hit, or null when none.
                var s = client.Enumerate<Task>(string.Format(TaskSelectQuery, task.Number));
                return s.FirstOrDefault();
            }
        }

        public IEnumerable<StoryStatus> GetStoryStatus(IVersionOneSettings settings)
        {
            using (var client = new V1Client(UrlFactory.Query(settings), settings.Username,
                settings.Password))
            {
                var res = client.Enumerate<StoryStatus>(StoryStatusQuery);
                return res;
            }
        }

        public IEnumerable<TaskStatus> GetTaskStatus(IVersionOneSettings settings)
        {
            using (var client = new V1Client(UrlFactory.Query(settings), settings.Username,
                settings.Password))
            {
                var res = client.Enumerate<TaskStatus>(TaskStatusQuery);
                return res;
            }
        }

        public IEnumerable<State> GetStates(IVersionOneSettings settings)
        {
            using (var client = new V1Client(UrlFactory.Query(settings), settings.Username,
                settings.Password))
            {
                // Each state comes back with its AssetType and Code.
                var res = client.Enumerate<State>(StateQuery);

                return res;
            }
        }
        #endregion
    }
}
