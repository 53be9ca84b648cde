/*
 * Parses a server status JSON object with MiniJSON. The base constructor reads the "client-hash"
 * string and the nested "server" object, while DefaultServerStatus reads only "server" and leaves
 * clientHash null. The nested "status" number maps onto Statuses, so 0 is Maintenance, 1 Running
 * and 2 InReview.
 */
using System;
using System.Collections.Generic;

namespace Belrador.System.ServerStatus
{
	public class DefaultServerStatus : ServerStatus
	{
		public class DefaultServerStatusInfo : ServerStatusInfo
		{
			public DefaultServerStatusInfo(object obj)
			{
				var dict = obj as Dictionary<string, object>;
				// The unboxing cast needs an Int64, which is what MiniJSON produces for whole
				// numbers.
				status = (Statuses)(Int64)dict["status"];
			}
		}
		
		public DefaultServerStatus(string json)
		{
			var dict = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
			server = new DefaultServerStatusInfo(dict["server"]);
		}
	}

	public class ServerStatus
	{
		public enum Statuses
		{
			Maintenance,
			Running,
			InReview,
		}
		public class ServerStatusInfo
		{
			public Statuses status;

			public ServerStatusInfo()
			{
			}

			public ServerStatusInfo(object obj)
			{
				var dict = obj as Dictionary<string, object>;
				status = (Statuses)(Int64)dict["status"];
			}
		}

		public string clientHash;
		public ServerStatusInfo server;

		public ServerStatus() {}
		public ServerStatus(string json)
		{
			var dict = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
			clientHash = dict["client-hash"] as string;
			server = new ServerStatusInfo(dict["server"]);
		}
	}
}
