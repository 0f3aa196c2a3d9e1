using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace SubVersionOne.Model
{
    /// <summary>
    /// A story as query.v1 answers it. A sub-select comes back as a JSON array even for a
    /// one-valued relation, so TheStatus and TheScope take its one asset.
    /// </summary>
    public class Story : V1Model
    {
        public string Name { get; set; }

        public string Number { get; set; }

        public StoryStatus TheStatus
        {
            get { return Status == null ? null : Status.FirstOrDefault(); }
        }

        public Scope TheScope
        {
            get { return Scope == null ? null : Scope.FirstOrDefault(); }
        }

        public List<Task> Children { get; set; }

        [JsonProperty]
        private List<StoryStatus> Status { get; set; }

        [JsonProperty]
        private List<Scope> Scope { get; set; }
    }
}
