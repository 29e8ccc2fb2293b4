/*
 * Stand-in for the DynamicJson library (namespace Codeplex.Data), which no registry serves. It
 * holds only what 036 PersonRegist calls, over Newtonsoft.Json: `new DynamicJson()` and member
 * sets of strings, numbers and arrays of (anonymous) objects, ToString() as JSON; Parse(text)
 * with member gets (strings, numbers, booleans, null, nested objects, arrays to enumerate) and
 * IsDefined(name).
 */
using System.Collections;
using System.Dynamic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Codeplex.Data
{
    public class DynamicJson : DynamicObject, IEnumerable
    {
        private readonly JToken token;

        public DynamicJson()
            : this(new JObject())
        {
        }

        private DynamicJson(JToken token)
        {
            this.token = token;
        }

        /// <summary>Parses JSON text; its members are read as dynamic members, dates as the strings they are.</summary>
        public static dynamic Parse(string json)
        {
            return Wrap(JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None }));
        }

        private static object Wrap(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null)
            {
                return null;
            }
            JValue v = t as JValue;
            return v != null ? v.Value : new DynamicJson(t);
        }

        /// <summary>True when the object has a member of that name.</summary>
        public bool IsDefined(string name)
        {
            JObject o = token as JObject;
            return o != null && o.Property(name) != null;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = null;
            JObject o = token as JObject;
            if (o == null || o.Property(binder.Name) == null)
            {
                return false;
            }
            result = Wrap(o[binder.Name]);
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            JObject o = token as JObject;
            if (o == null)
            {
                return false;
            }
            o[binder.Name] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            JArray a = token as JArray;
            return (a == null ? Enumerable.Empty<object>() : a.Select(Wrap)).GetEnumerator();
        }

        public override string ToString()
        {
            return token.ToString(Formatting.None);
        }
    }
}
