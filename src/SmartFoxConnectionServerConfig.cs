/*
 * Holds one server's name, port and reachability-check URL, copied by value as a struct.
 */
using UnityEngine;

public struct SmartFoxConnectionServerConfig {
	public string name;
	public int port;
	public string reachabilityCheckURL;
}
