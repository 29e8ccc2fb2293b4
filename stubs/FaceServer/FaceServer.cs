// Stand-in for the face-matching servers (the broker and its matching nodes) that 036 PersonRegist
// talks to, which can't be had. One HTTP server on 127.0.0.1 holds the registered persons and
// their face images of its data file (faceserver.json) and changes them in memory. Requests are
// POSTs of JSON at the paths of 036's ParameterInfo; each answer carries the headers 036 reads:
// X-Status ("0" done, "-1" refused), X-FaceIF-Version (the data file's "version") and the
// request's X-Mddb-Session-Id.
//   get_server_info                       nothing but the headers
//   get_registered_img2 {seach_kind "2"}  data_count and sect_result: one entry a person
//   get_registered_detail[4] {rt_alarm_matching_info_id}
//                                         the person and, in sect_result, its images: img_id,
//                                         registered_img_binary (the thumbnail URL), eye marks
//                                         ("" when unset), mouth and face box marks when set
//   register_img2/4 {sect_regist}         per entry: registration_status "3" deletes the person of
//                                         matching_list_id; else updates it (empty strings and sex
//                                         "-1" keep the old value) or, with no matching_list_id,
//                                         registers a new person, which needs an image in faces;
//                                         answers data_count and the persons' ids
//   .../get_thumbnail_broker|_fmnode      the image of img_matching_id ("<person>-<img_id>"), by
//                                         GET query or POST
// Usage: FaceServer [port, default 18400] [data file, default faceserver.json beside the exe]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CALRIVEX.Stubs.FaceServer
{
    public class FaceServer
    {
        private static readonly string[] Attributes = { "last_name", "first_name", "age", "sex", "remarks", "category",
            "sensitivity", "matching_status", "display_status" };
        private static readonly string[] Marks = { "right_x", "right_y", "left_x", "left_y", "center_upper_lip_x_position",
            "center_upper_lip_y_position", "face_x", "face_y", "face_w", "face_h" };

        private readonly JObject data;
        private HttpListener listener;

        public FaceServer(string dataFile)
        {
            data = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(dataFile), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18400;
            string file = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "faceserver.json");
            port = new FaceServer(file).Start(port);
            Console.WriteLine("FaceServer: http://127.0.0.1:" + port + "/, data " + file);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts listening (port 0: the system chooses) and returns the port.</summary>
        public int Start(int port)
        {
            if (port == 0)
            {
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return port;
        }

        public void Stop()
        {
            listener.Close();
        }

        private JArray Persons
        {
            get { return (JArray)data["persons"]; }
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;     // stopped
                }
                try
                {
                    lock (data)
                    {
                        Answer(ctx);
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("FaceServer: " + e.Message);
                    Reply(ctx, false, null);
                }
            }
        }

        private void Answer(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            JObject req = new JObject();
            if (ctx.Request.HttpMethod == "POST")
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                req = body.Length > 0 ? JObject.Parse(body) : req;
            }
            foreach (string key in ctx.Request.QueryString.AllKeys.Where(k => k != null))
            {
                req[key] = ctx.Request.QueryString[key];
            }

            string name = path.Substring(path.LastIndexOf('/') + 1);
            switch (name)
            {
                case "get_server_info":
                    Reply(ctx, true, new JObject());
                    break;
                case "get_registered_img2":
                    Reply(ctx, (string)req["seach_kind"] == "2", List());
                    break;
                case "get_registered_detail":
                case "get_registered_detail4":
                    JObject person = Find((string)req["rt_alarm_matching_info_id"]);
                    Reply(ctx, person != null, person == null ? null : Detail(person, ctx.Request.Url.Authority, (string)req["check_key"]));
                    break;
                case "register_img2":
                case "register_img4":
                    JObject done = Register((JArray)req["sect_regist"]);
                    Reply(ctx, done != null, done);
                    break;
                case "get_thumbnail_broker":
                case "get_thumbnail_fmnode":
                    Thumbnail(ctx, (string)req["img_matching_id"]);
                    break;
                default:
                    ctx.Response.StatusCode = 404;
                    Reply(ctx, false, null);
                    break;
            }
        }

        private JObject Find(string id)
        {
            return Persons.Cast<JObject>().FirstOrDefault(p => (string)p["rt_alarm_matching_info_id"] == id);
        }

        private JObject List()
        {
            JArray list = new JArray();
            foreach (JObject p in Persons)
            {
                JObject item = new JObject(p.Properties().Where(x => x.Name != "faces"));
                item["img_matching_id"] = (string)p["rt_alarm_matching_info_id"] + "-" + (string)p["faces"][0]["img_id"];
                list.Add(item);
            }
            return new JObject { ["data_count"] = Persons.Count.ToString(), ["sect_result"] = list };
        }

        private static JObject Detail(JObject person, string authority, string checkKey)
        {
            JObject detail = new JObject(person.Properties().Where(x => x.Name != "faces"));
            JArray images = new JArray();
            foreach (JObject f in person["faces"])
            {
                JObject image = new JObject { ["img_id"] = f["img_id"] };
                image["registered_img_binary"] = "http://" + authority + "/ffss/brk/ctl_if0305/get_thumbnail_broker?kind=2&img_matching_id="
                    + (string)person["rt_alarm_matching_info_id"] + "-" + (string)f["img_id"] + "&check_key=" + Uri.EscapeDataString(checkKey ?? "");
                foreach (string mark in Marks)
                {
                    if (f[mark] != null || mark.StartsWith("right_") || mark.StartsWith("left_"))
                    {
                        image[mark] = (string)f[mark] ?? "";
                    }
                }
                images.Add(image);
            }
            detail["sect_result"] = images;
            return detail;
        }

        /// <summary>Applies each entry; null (refused, nothing after the refused entry applied) for an unknown person or a new one without an image.</summary>
        private JObject Register(JArray entries)
        {
            JArray ids = new JArray();
            foreach (JObject entry in entries)
            {
                string id = (string)entry["matching_list_id"];
                JObject person = Find(id);
                if ((string)entry["registration_status"] == "3")
                {
                    if (person == null)
                    {
                        return null;
                    }
                    person.Remove();
                    ids.Add(new JObject { ["rt_alarm_matching_info_id"] = id });
                    continue;
                }
                bool isNew = string.IsNullOrEmpty(id);
                if (isNew)
                {
                    JArray given = (JArray)entry["faces"];
                    if (given == null || !given.Any(f => !string.IsNullOrEmpty((string)f["regist_img"])))
                    {
                        return null;
                    }
                    id = (Persons.Select(p => int.Parse((string)p["rt_alarm_matching_info_id"])).DefaultIfEmpty(0).Max() + 1).ToString();
                    person = new JObject { ["rt_alarm_matching_info_id"] = id, ["faces"] = new JArray(),
                        ["regist_date"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fff") };
                    Persons.Add(person);
                }
                else if (person == null)
                {
                    return null;
                }
                foreach (string attr in Attributes)
                {
                    string value = (string)entry[attr];
                    if (isNew || (!string.IsNullOrEmpty(value) && !(attr == "sex" && value == "-1")))
                    {
                        person[attr] = value ?? "";
                    }
                }
                foreach (JObject f in (JArray)entry["faces"] ?? new JArray())
                {
                    JArray faces = (JArray)person["faces"];
                    JObject face = faces.Cast<JObject>().FirstOrDefault(x => !isNew && (string)x["img_id"] == (string)f["img_id"]);
                    if (face == null)
                    {
                        face = new JObject { ["img_id"] = (faces.Count + 1).ToString() };
                        faces.Add(face);
                    }
                    if (!string.IsNullOrEmpty((string)f["regist_img"]))
                    {
                        face["img"] = f["regist_img"];
                    }
                    foreach (string mark in Marks.Where(m => f[m] != null))
                    {
                        face[mark] = (string)f[mark];
                    }
                }
                ids.Add(new JObject { ["rt_alarm_matching_info_id"] = id,
                    ["img_matching_id"] = id + "-" + (string)person["faces"][0]["img_id"] });
            }
            return new JObject { ["data_count"] = Persons.Count.ToString(), ["sect_result"] = ids };
        }

        private void Thumbnail(HttpListenerContext ctx, string imgMatchingId)
        {
            string[] ids = (imgMatchingId ?? "").Split('-');
            JObject person = ids.Length == 2 ? Find(ids[0]) : null;
            JToken face = person == null ? null : person["faces"].FirstOrDefault(f => (string)f["img_id"] == ids[1]);
            if (face == null)
            {
                Reply(ctx, false, null);
                return;
            }
            byte[] image = Convert.FromBase64String((string)face["img"]);
            Headers(ctx, true);
            ctx.Response.ContentType = "image/" + (image[0] == 0x89 ? "png" : image[0] == 0xFF ? "jpeg" : "bmp");
            ctx.Response.OutputStream.Write(image, 0, image.Length);
            ctx.Response.Close();
        }

        private void Headers(HttpListenerContext ctx, bool ok)
        {
            ctx.Response.Headers["X-Status"] = ok ? "0" : "-1";
            ctx.Response.Headers["X-FaceIF-Version"] = (string)data["version"];
            string session = ctx.Request.Headers["X-Mddb-Session-Id"];
            if (!string.IsNullOrEmpty(session))
            {
                ctx.Response.Headers["X-Mddb-Session-Id"] = session;
            }
        }

        private void Reply(HttpListenerContext ctx, bool ok, JObject body)
        {
            Headers(ctx, ok);
            byte[] bytes = Encoding.UTF8.GetBytes(ok && body != null ? body.ToString(Formatting.None) : "");
            ctx.Response.ContentType = "application/json; charset=UTF-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
