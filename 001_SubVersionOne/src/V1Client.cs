/*
 * Extends WebClient to post query and update bodies to one endpoint URL with network credentials,
 * and to deserialize the JSON answers.
 */
namespace SubVersionOne
{
  using Newtonsoft.Json;
  using System.Collections.Generic;
  using System.Linq;
  using System.Net;

  public class V1Client : WebClient
  {
    public string Url { get; private set; }

    public V1Client()
      : base()
    {
    }

    public V1Client(string url, string uname, string password) : this()
    {
      this.Url = url;
      this.Credentials = new NetworkCredential(uname, password);
    }

    /// <summary>
    /// Posts the query and expects a JSON array of arrays, returning only the first inner array. An
    /// empty outer array yields null, not an empty sequence.
    /// </summary>
    public IEnumerable<T> Enumerate<T>(string query)
    {
      var response = this.UploadString(this.Url, query);
      List<List<T>> deserializeObject = JsonConvert.DeserializeObject<List<List<T>>>(response);
      if (deserializeObject.Count > 0)
      {
        return deserializeObject.FirstOrDefault();
      }
      return null;
    }

    public void Update(string data)
    {
      this.Headers.Add("content-type", "application/xml");
      this.UploadString(this.Url, data);
    }
  }
}
