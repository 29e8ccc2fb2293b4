/*
 * The operator's session at the central server: the logon data (the operator ID, a number as the
 * server's LogOn takes it, and the password), this controller's ID and name from the information
 * service's client list (the entry whose IPA is Server\LocalIPA; <ClientList><Client ClientID IPA
 * Name/></ClientList>, this project's own shape) and the XMLServerInfo that carries both IDs. The
 * logon holds when the information service answers the server information with those IDs; a
 * Server\LocalIPA that the client list does not hold is refused.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using CALRIVEX.control.Lib.ASC970ServerInfo;
using CALRIVEX.Lib.XML;

namespace CALRIVEX.control
{
    public class ClsLogon
    {
        /// <summary>the information service's port</summary>
        public const uint INFO_PORT = 18393;

        public int UserID { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public int ControllerID { get; private set; }
        public string ControllerName { get; private set; }
        public XMLServerInfo Info { get; private set; }
        /// <summary>028's client of the information service, for the requests XMLServerInfo does not make</summary>
        public ServerInfo Server { get; private set; }

        /// <summary>the operation-log parameters: operator, name, controller, controller name, unit</summary>
        public string OperationLogParam
        {
            get { return string.Join(",", UserID, UserName, ControllerID, ControllerName, Info.UnitID); }
        }

        /// <summary>
        /// Logs on at the server of the settings. null, with the refusal, where the user is no
        /// operator ID, the server does not answer or its client list has no entry for this controller.
        /// </summary>
        public static ClsLogon LogOn(ControllerSettings settings, uint port, string user, string password, out string refusal)
        {
            refusal = "The server " + settings.MainIPA + " refused the logon.";
            int userID;
            if (string.IsNullOrEmpty(settings.MainIPA) || !int.TryParse(user, out userID))
            {
                return null;
            }
            ClsLogon logon = new ClsLogon { UserID = userID, UserName = user, Password = password, ControllerName = Environment.MachineName };
            ServerInfo server = logon.Server = new ServerInfo();
            server.SetIpAddress(settings.MainIPA);
            server.setPortNo(port);
            ResultData clients = server.getStructureList((int)getInfoList.CLIENTLISTINFO, 0);
            if (clients.ErrorCode != 0)
            {
                return null;
            }
            XElement me = XElement.Parse(clients.XmlData).Descendants("Client").FirstOrDefault(c => (string)c.Attribute("IPA") == settings.LocalIPA);
            if (me == null)
            {
                refusal = "The server " + settings.MainIPA + " has no client " + settings.LocalIPA + " (Server\\LocalIPA).";
                return null;
            }
            logon.ControllerID = (int)me.Attribute("ClientID");
            logon.ControllerName = (string)me.Attribute("Name");
            logon.Info = new XMLServerInfo(settings.MainIPA, port, logon.ControllerID, userID);
            return logon.Info.GlobalCamNumbering == null ? null : logon;
        }
    }
}
