/*
 * A state asset with its asset type and code, such as ACTV.
 */
namespace SubVersionOne.Model
{
    public class State : V1Model
    {
        public string AssetType { get; set; }

        public string Code { get; set; }
    }
}
