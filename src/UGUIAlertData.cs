/*
 * Plain data for an alert popup: confirm and discard callbacks, a title, a message with
 * parameters, and a sprite that defaults to null. MessageIsKey is true unless the full constructor
 * is given false.
 */
using System;
using UnityEngine;

public class UGUIAlertData
{
    public Action ConfirmAction;

    public Action DiscardAction;

    public string Title;

    public string Message;

    public StringParam[] MessageParams;

    public Sprite Sprite;
    
    public bool MessageIsKey = true;
    
    public UGUIAlertData()
    {
    }

    public UGUIAlertData(Action confirmAction, Action discardAction, string title, string message,
        StringParam[] messageParams, Sprite sprite = null, bool messageIsKey = true)
    {
        ConfirmAction = confirmAction;
        DiscardAction = discardAction;
        Title = title;
        Message = message;
        MessageParams = messageParams;
        Sprite = sprite;
        MessageIsKey = messageIsKey;
    }
}
