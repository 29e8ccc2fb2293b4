/*
 * Reads the face-matching server connection settings from an XML file. Each access reloads the
 * file, so changes on disk apply on the next call, and a missing or broken file throws on every
 * call. The broker server comes from the Servers element and is handed out as a ServerInfo holding
 * its address and port strings.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PersonRegist
{
    /// <summary>
    /// 顔認証サーバーの接続設定（FaceMatchingConfig.xml）
    /// </summary>
    public static class XmlConfig
    {
        /// <summary>通信プロトコル</summary>
        public const string SRV_PROTCOL = "SrvProtocol";
        /// <summary>User-Agent</summary>
        public const string REQ_USERAGENT = "ReqUserAgent";
        /// <summary>通信タイムアウト(ms)</summary>
        public const string REQ_TIMEOUT = "ReqTimeout";

        /// <summary>
        /// サーバーのアドレスとポート
        /// </summary>
        public class ServerInfo
        {
            public string IpAddr { get; set; }
            public string Port { get; set; }
        }

        /// <summary>設定ファイル（既定：本アセンブリと同じフォルダのFaceMatchingConfig.xml）</summary>
        public static string ConfigFile { get; set; } =
            Path.Combine(Path.GetDirectoryName(typeof(XmlConfig).Assembly.Location), "FaceMatchingConfig.xml");

        /// <summary>
        /// Loaded afresh on every get; there is no cache.
        /// </summary>
        private static XElement Config
        {
            get { return XElement.Load(ConfigFile); }
        }

        /// <summary>
        /// 設定値を取得する（無い場合は空）
        /// </summary>
        public static string GetXmlConfigInfo(string key)
        {
            // A missing element gives an empty string instead of null.
            return (string)Config.Element(key) ?? string.Empty;
        }

        /// <summary>
        /// ブローカー（Broker="true"のサーバー、無ければ先頭）
        /// </summary>
        public static ServerInfo GetBrokerNode()
        {
            // The broker is the first Server with Broker="true", or else the first Server. If
            // there is no Servers element or no Server, an exception is thrown.
            XElement servers = Config.Element("Servers");
            XElement broker = servers.Elements("Server").FirstOrDefault(s => (string)s.Attribute("Broker") == "true")
                ?? servers.Elements("Server").First();
            return ToServerInfo(broker);
        }

        /// <summary>
        /// 全サーバー（ブローカーとFMノード）
        /// </summary>
        public static List<ServerInfo> GetAllServer()
        {
            return Config.Element("Servers").Elements("Server").Select(ToServerInfo).ToList();
        }

        private static ServerInfo ToServerInfo(XElement server)
        {
            // A missing IpAddr or Port attribute leaves that property null.
            return new ServerInfo { IpAddr = (string)server.Attribute("IpAddr"), Port = (string)server.Attribute("Port") };
        }
    }
}
