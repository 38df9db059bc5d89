using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X.Logging;
using Sfs2X.Protocol.Serialization;

/// <summary>
/// Plain value type: copies are independent, and default leaves name and reachabilityCheckURL null,
/// port zero.
/// </summary>
public struct SmartFoxConnectionServerConfig {
	public string name;
	public int port;
	public string reachabilityCheckURL;
}
