/*
 * Empty base type shared by all popup payloads and Show methods.
 */
using UnityEngine;

public class BaseGamePopupMessageData 
{
}
