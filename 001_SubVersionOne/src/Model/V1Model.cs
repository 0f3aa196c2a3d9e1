/*
 * Id is the text after the last colon of _oid, so "Story:1234" gives "1234". It is null when _oid
 * is empty.
 */
using System.Linq;

namespace SubVersionOne.Model
{
    public class V1Model
    {
        public string Id
        {
            get
            {
                if (!string.IsNullOrEmpty(_oid))
                    return _oid.Split(":".ToCharArray()).Last();
                return null;
            }
        }

        public string _oid { get; set; }
    }
}
