/*
 * Defines error source categories and a simple error record holding a domain, code and message.
 */
using UnityEngine;


public enum EErrorDomains {
    None = -1,
    SFSCustom = 0,
    SFSNative = 1,
    REST = 2,
    ParsingData = 3
};

public class Error{
	/// <summary>
	/// An int, so an EErrorDomains value needs a cast to be stored here.
	/// </summary>
	public int domain;
	public int code;
	public string message;
		
	public Error(int domain, int code, string message){
		this.domain = domain;
		this.code = code;
		this.message = message;
	}
}
