// Stand-in for a VersionOne server, for the tests and the plug-in: it answers query.v1 and
// rest-1.v1/Data on 127.0.0.1 from its own data file, which it keeps in memory.
// Usage: mono VersionOneServer.exe PORT [DATA.json]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using YamlDotNet.RepresentationModel;

namespace VersionOneServer
{
    class Program
    {
        /// <summary>
        /// Every asset by its oid, such as "Story:95001". A relation holds an oid, or an array of
        /// them for a many-valued one.
        /// </summary>
        static Dictionary<string, JObject> assets;

        static void Main(string[] args)
        {
            var port = args.Length > 0 ? args[0] : "8123";
            var file = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");
            assets = JArray.Parse(File.ReadAllText(file)).Cast<JObject>().ToDictionary(a => (string)a["_oid"]);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("VersionOne stand-in on http://127.0.0.1:{0}/", port);
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Reply(context, 400, ex.Message);
                }
            }
        }

        static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            if (SignedIn(request.Headers["Authorization"]) == null)
            {
                // WebClient sends its credentials only after this challenge.
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"VersionOne\"");
                Reply(context, 401, "Unauthorized");
                return;
            }

            var path = request.Url.AbsolutePath;
            var data = Regex.Match(path, @"/rest-1\.v1/Data/(\w+)/(\w+)$");
            if (request.HttpMethod == "POST" && path.EndsWith("/query.v1"))
            {
                Reply(context, 200, Query(body));
            }
            else if (request.HttpMethod == "POST" && data.Success)
            {
                Update(context, data.Groups[1].Value + ":" + data.Groups[2].Value, body);
            }
            else
            {
                Reply(context, 404, "Not found");
            }
        }

        /// <summary>
        /// The member whose Username and Password the Basic header carries, or null.
        /// </summary>
        static JObject SignedIn(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Basic "))
                return null;
            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(new[] { ':' }, 2);
            if (pair.Length != 2)
                return null;
            return assets.Values.FirstOrDefault(a => Type(a) == "Member"
                && (string)a["Username"] == pair[0] && (string)a["Password"] == pair[1]);
        }

        /// <summary>
        /// One answer array for each YAML document, holding the assets of type "from" that meet
        /// every filter token.
        /// </summary>
        static string Query(string body)
        {
            var yaml = new YamlStream();
            yaml.Load(new StringReader(body));
            var answer = new JArray();
            foreach (var document in yaml.Documents)
            {
                var query = (YamlMappingNode)document.RootNode;
                var type = Scalar(query, "from");
                // A token compares with a quoted value, or with a $name that "with" gives.
                var tokens = Sequence(query, "filter")
                    .SelectMany(f => Regex.Matches(((YamlScalarNode)f).Value, @"([\w.]+)=(?:'([^']*)'|(\$\w+))").Cast<Match>())
                    .Select(t => new { Path = t.Groups[1].Value, Value = t.Groups[3].Success
                        ? Scalar((YamlMappingNode)query.Children[new YamlScalarNode("with")], t.Groups[3].Value) : t.Groups[2].Value })
                    .ToList();
                answer.Add(new JArray(assets.Values
                    .Where(a => Type(a) == type)
                    .Where(a => tokens.All(t => Follow(a, t.Path).Any(v => v is JValue && (string)v == t.Value)))
                    .Select(a => Select(a, query))));
            }
            return answer.ToString();
        }

        static JObject Select(JObject asset, YamlMappingNode query)
        {
            var result = new JObject { ["_oid"] = asset["_oid"] };
            foreach (var item in Sequence(query, "select"))
            {
                var nested = item as YamlMappingNode;
                if (nested == null)
                {
                    var name = ((YamlScalarNode)item).Value;
                    result[name] = Value(asset[name]);
                }
                else
                {
                    // A sub-select is always an array, even for a one-valued relation.
                    var name = Scalar(nested, "from");
                    result[name] = new JArray(Follow(asset, name).OfType<JObject>().Select(a => Select(a, nested)));
                }
            }
            return result;
        }

        /// <summary>
        /// A relation is given by reference, a plain attribute as it stands.
        /// </summary>
        static JToken Value(JToken value)
        {
            if (value == null)
                return JValue.CreateNull();
            if (value is JArray)
                return new JArray(value.Select(Value));
            return IsOid(value) ? new JObject { ["_oid"] = value } : value;
        }

        /// <summary>
        /// The values at the end of a path such as Timebox.State.Code, through one- and
        /// many-valued relations.
        /// </summary>
        static IEnumerable<JToken> Follow(JObject asset, string path)
        {
            IEnumerable<JToken> values = new[] { asset };
            foreach (var name in path.Split('.'))
            {
                values = values.OfType<JObject>()
                    .SelectMany(a => a[name] is JArray ? a[name].Children() : new[] { a[name] }.AsEnumerable())
                    .Where(v => v != null)
                    .Select(v => IsOid(v) ? assets[(string)v] : v)
                    .ToList();
            }
            return values;
        }

        /// <summary>
        /// Sets the attributes and relations of one asset; every idref must name an asset, or
        /// nothing is changed.
        /// </summary>
        static void Update(HttpListenerContext context, string oid, string body)
        {
            JObject asset;
            if (!assets.TryGetValue(oid, out asset))
            {
                Reply(context, 404, "No asset " + oid);
                return;
            }

            var changes = XElement.Parse(body).Elements().Where(e => (string)e.Attribute("act") == "set").ToList();
            var idrefs = changes.Where(e => e.Name == "Relation").Select(e => (string)e.Element("Asset")?.Attribute("idref"));
            if (idrefs.Any(i => i == null || !assets.ContainsKey(i)))
            {
                Reply(context, 400, "Unknown idref");
                return;
            }

            foreach (var change in changes)
            {
                asset[(string)change.Attribute("name")] = change.Name == "Relation" ? (string)change.Element("Asset").Attribute("idref") : change.Value;
            }
            Reply(context, 200, new XElement("Asset", new XAttribute("id", oid)).ToString());
        }

        static bool IsOid(JToken value)
        {
            return value.Type == JTokenType.String && assets.ContainsKey((string)value);
        }

        static string Type(JObject asset)
        {
            return ((string)asset["_oid"]).Split(':')[0];
        }

        static string Scalar(YamlMappingNode node, string key)
        {
            return ((YamlScalarNode)node.Children[new YamlScalarNode(key)]).Value;
        }

        static IEnumerable<YamlNode> Sequence(YamlMappingNode node, string key)
        {
            YamlNode value;
            return node.Children.TryGetValue(new YamlScalarNode(key), out value) ? (YamlSequenceNode)value : Enumerable.Empty<YamlNode>();
        }

        static void Reply(HttpListenerContext context, int status, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
